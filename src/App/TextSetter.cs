/*
 * At scene start, fills this object's text from TextData using a key chosen in the Inspector, then
 * replaces its font with TextData.Font when one is set.
 */
using UnityEngine;

using LansaNo.Core;

namespace LansaNo.App
{
	public class TextSetter : MonoBehaviour
	{
		private enum CommonText
		{
			None,

			Score,

			CmnBack,
		}


		[SerializeField]
		private CommonText _CommonText;

		[SerializeField]
		private string _VariableName = string.Empty;


		//シーン開始
		private void Start()
		{
			//テキスト
			var text = this.gameObject.GetText();

			switch (_CommonText)
			{
				case CommonText.None:
					text.text = TextData.Get(_VariableName);
					break;

				default:
					// The key is built from the enum name, e.g. Score gives Text_Score.
					text.text = TextData.Get($"Text_{_CommonText.ToString()}");
					break;
			}

			//フォント
			var font = TextData.Font;
			if (font)
			{
				//あればフォント設定
				text.font = font;
			}
		}
	}

}
