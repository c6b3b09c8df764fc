/*
 * Once at scene start, sets this object's Text line spacing to one of three Inspector values
 * chosen by AppLanguage; every language but Japanese and the Chinese variants uses the English
 * value.
 */
using UnityEngine;
using UnityEngine.UI;

using LansaNo.Core;

namespace LansaNo.App
{
	public class TextLineSpacingSetter : MonoBehaviour
	{
		[SerializeField]
		private float _ja = 1.00f;

		[SerializeField]
		private float _en = 1.00f;

		[SerializeField]
		private float _zh = 1.00f;


		//シーン開始
		private void Start()
		{
			var text = this.gameObject.GetText();
			// Without a Text, nothing changes.
			if (text == null)
			{
				return;
			}

			switch (AppLanguage.Language)
			{
				case SystemLanguage.Japanese:
					text.lineSpacing = _ja;
					break;

				case SystemLanguage.Chinese:
				case SystemLanguage.ChineseSimplified:
				case SystemLanguage.ChineseTraditional:
					text.lineSpacing = _zh;
					break;

				default:
					text.lineSpacing = _en;
					break;
			}
		}
	}

}
