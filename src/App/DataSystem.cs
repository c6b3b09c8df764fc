using UnityEngine;

namespace LansaNo.App
{
	/// <summary>
	/// レビューと広告の設定
	/// </summary>
	public class DataSystem : ScriptableObject
	{
		/// <summary>1周目でクリアした時にレビューを出すステージ番号</summary>
		public int[] ReviewStageNo;
		/// <summary>レビューを出すプレイ回数</summary>
		public int[] ReviewPlayCount;
		/// <summary>初めて中ボスを越えた時にレビューを出すステージ番号</summary>
		public int[] ReviewMiddleBoss;
		/// <summary>インタースティシャル広告を出すリザルトの間隔</summary>
		public int AdInterstitialInterval;
		/// <summary>広告ポップアップを出すまでの秒数</summary>
		public float AdPopupDelay;
	}
}
