/*
 * On each Death event, shakes this RectTransform toward its start position plus the serialized
 * amount, using LeanTween's shake ease for the set time and loop count.
 */
using UnityEngine;

namespace LansaNo.App.View
{
using LansaNo.Core;
using UniRx;
/// <summary>
/// ダメージ時の揺れ演出クラス.
/// </summary>
public class DamageShake : MonoBehaviour
{
	[SerializeField]
	private Vector2 _Amout = Vector2.zero;

	[SerializeField]
	private float _Sec = 0f;

	[SerializeField]
	private int _Loop = 1;

	void Start()
	{
		var rect = gameObject.GetRectTransform();

		var gc = Singleton<GameController>.Instance;
		// The position is captured once at Start, so every shake aims at the same base, even if
		// one starts mid-shake.
		var initPos = rect.anchoredPosition;

		gc.StreamEvent
						.Where(s => s == GameEvent.Death)
						.Subscribe(_ => 
						{
							// Cancels any tween on this rect so shakes do not stack.
							LeanTween.cancel(rect);
							LeanTween.move(rect, initPos + _Amout, _Sec).setLoopCount(_Loop).setEaseShake();
						});
	}
}
}
