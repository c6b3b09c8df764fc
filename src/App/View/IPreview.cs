using System;

namespace LansaNo.App.View
{
	/// <summary>
	/// 武器プレビューを出す画面 開閉を通知する
	/// </summary>
	public interface IPreview
	{
		/// <summary>
		/// Gacha sends true when a result opens and false when it closes.
		/// </summary>
		IObservable<bool> OnActivated();
	}

	/// <summary>
	/// プレビュー用の武器
	/// </summary>
	public interface IPreviewWeapon
	{
		void OnPreview();
	}
}
