/*
 * Sets up a shared popup from the PopupParam passed as its argument object. It hides every button,
 * then shows Close for one button or Decide and Cancel for two. The text comes from a text id or
 * from raw text. While the popup is open, a visible rectangle ad is swapped for a banner, and the
 * swap is undone on close.
 */
using UnityEngine;
using UnityEngine.UI;

namespace LansaNo.App.View
{
using System.Collections.Generic;
using UnityEngine.EventSystems;
using LansaNo.Ad;
using LansaNo.Core.UI;
using LansaNo.App;
using LansaNo.Core;
/// <summary>
/// 共通ポップアップ
/// </summary>
public class CommonPopup : UIBase
{
	/// <summary>
	/// ボタン種類
	/// </summary>
	private enum BtnType
	{
		/// <summary>
		/// These values index _Btn, so the serialized button list must be in the order Decide,
		/// Cancel, Close, XClose.
		/// </summary>
		Decide,
		Cancel,
		Close,
		XClose,
	}
	
	public enum PopupType
	{
	    Single,
	    Double,
	}

	public class PopupParam
	{
		public PopupType Type { get; set; }
		/// <summary>
		/// TextId is used first; Text is used only when TextId is null or empty, and if both are
		/// empty the label keeps its earlier text.
		/// </summary>
		public string TextId { get; set; }
		public string Text { get; set; }
	}

	[SerializeField]
	private Text _Text;

	[SerializeField]
	private List<GameObject> _Btn;
	
	/// <summary>バナー表示中だった場合に四角型バナーを出すフラグ.</summary>
	bool _IsShowAdRectangle;

	public override bool IsEnableBg
	{
		get { return true; }
	}

	protected override string HeaderTextId
	{
		get { return null; }
	}

	public override void OnOpen()
	{
		base.OnOpen();
		
		// パラメータを取得
		var p = _PopupParam.ArgmentObject as PopupParam;

		// ボタンを全て非表示に
		_Btn.ForEach(btn => { btn.SetActive( false ); });

		// 情報に応じて処理を切り替え
		switch(p.Type)
		{
			case PopupType.Single:
				_Btn[(int)BtnType.Close].SetActive( true );
				break;

			case PopupType.Double:
				_Btn[(int)BtnType.Decide].SetActive( true );
				_Btn[(int)BtnType.Cancel].SetActive( true );
				break;
		}

		//テキスト表示.
		if (!string.IsNullOrEmpty(p.TextId))
		{
			_Text.text = TextData.Get(p.TextId);
		}
		else if (!string.IsNullOrEmpty(p.Text))
		{
			_Text.text = p.Text;
		}
		
		// Remembers whether the rectangle ad was showing, so OnClose restores it only in that
		// case.
		_IsShowAdRectangle = AdRectangle.IsShow;
		if(_IsShowAdRectangle)
		{
			AdBanner.Show();
			AdRectangle.Hide();
		}
	}

	public override void OnClose()
	{
		base.OnClose();
		
		// バナー表示
		if(_IsShowAdRectangle)
		{
			// Clearing the flag first means a second close will not swap the ads again.
			_IsShowAdRectangle = false;

			AdBanner.Hide();
			AdRectangle.Show();
		}
	}
}
}
