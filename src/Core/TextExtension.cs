/*
 * Extension helpers for UI Text: one sets a GameObject's text through GetText, and one changes
 * only a Text's alpha, keeping its RGB, via a shared static Color.
 */
using UnityEngine;
using UnityEngine.UI;

namespace LansaNo.Core
{
	/// <summary>Text拡張メソッド</summary>
	static public class TextExtension
	{
		static Color _Cache;

		/// <summary>text を設定</summary>
		static public void SetText( this GameObject go, string text )
		{
			go.GetText().text = text;
		}

		/// <summary>color を設定</summary>
		static public void SetColorA( this Text text, float a )
		{
			_Cache.r = text.color.r;
			_Cache.g = text.color.g;
			_Cache.b = text.color.b;
			_Cache.a = a;
			text.color = _Cache;
		}
	}
}
