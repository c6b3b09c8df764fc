/*
 * Shows the float from a sibling IObservablePropFloat with two decimals, clamping negatives to
 * zero: -0.3 shows 0.00 and 1.234 shows 1.23.
 */
using UnityEngine;

namespace LansaNo.App.View
{
using LansaNo.Core;
using UniRx;
/// <summary>
/// カウントダウン表示クラス.
/// </summary>
public class CountDown : MonoBehaviour
{
	void Awake()
	{
		var text = gameObject.GetText();

		var obf = GetComponent<IObservablePropFloat>();
		// Without that component the text is never updated.
		if(obf == null) { return; }

		obf.OnStreamPropFloat()
					.Subscribe(v =>
					{
						text.text = string.Format("{0:f2}", Mathf.Max(v, 0f));
					});
	}
}
}
