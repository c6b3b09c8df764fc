/*
 * On every LateUpdate, sets this RectTransform's width to the Text's preferred width. When
 * limiting is on, each change of the text resets the font to its size at Start and lowers it one
 * step at a time while the preferred width is at least the limit.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UniRx.Triggers;
using UniRx;
using LansaNo.Core;

namespace LansaNo.Utility
{
/// <summary>
/// テキストの幅を合わせる
/// </summary>
public class TextAdjuster : MonoBehaviour
{
	[SerializeField]
	private bool _IsLimitWidth;

	[SerializeField]
	private float _LimitWidth;

	void Start()
	{
		var rect = gameObject.GetRectTransform();
		var text = gameObject.GetText();

		var fontSize = text.fontSize;
		// The text present at Start counts as already handled, so shrinking happens only after the
		// text first changes.
		var tmpText = text.text;

		gameObject.LateUpdateAsObservable()
			.Subscribe(_ =>
			{
				var sizeDelta = rect.sizeDelta;
				sizeDelta.x = text.preferredWidth;
				rect.sizeDelta = sizeDelta;
			});

		gameObject.UpdateAsObservable()
			.Where(_ => _IsLimitWidth)
			.Where(x => !tmpText.Equals(text.text))
			.Subscribe(_ =>
			{
				tmpText = text.text;
				text.fontSize = fontSize;

				// Each pass tests the width at the current size, then lowers it. Starting at 40
				// with a 300 limit, if size 40 measures 320 and size 39 measures 290, the font
				// ends at 39.
				for (var i = text.fontSize - 1; i >= 0; i--)
				{
					if (_LimitWidth <= text.preferredWidth)
					{
						text.fontSize = i;
					}
					else 
					{
						break;
					}
				}
			});
	}
}	
}
