/*
 * Drives the boss gauge from GameController streams. On Init it hides and empties the gauge; on
 * StageBoss it shows the gauge and animates it from 0 to 1; at other times it follows the boss
 * vitality stream.
 */
using UnityEngine;
using UnityEngine.UI;

namespace LansaNo.App.View
{
using LansaNo.Core;
using UniRx;
/// <summary>
/// ボススライダー管理クラス.
/// </summary>
public class BossGauge : MonoBehaviour
{
	/// <summary>スライダー速度変数.</summary>
	[SerializeField]
	private float _SlideSec = 0.5f;

	[SerializeField]
	private CanvasGroup _CanvasGroup;

	[SerializeField]
	private Slider _Slider;

	void Start()
	{
		var gc = Singleton<GameController>.Instance;

		gc.StreamStatus
						.Where(s => s == GameStatus.Init)
						.Subscribe(_ => 
						{
							_CanvasGroup.alpha = 0f;
							_Slider.value = 0f;
						});

		// This flag is captured by all three closures. While the fill animation runs, it blocks
		// vitality values so they do not fight the tween for the slider.
		bool isAnim = false;
		gc.StreamEvent
			.Where(ge => ge == GameEvent.StageBoss)
			.Subscribe(_ => 
			{
				isAnim = true;
				_CanvasGroup.alpha = 1f;
				_Slider.value = 0f;

				LeanTween.value(0f, 1f, _SlideSec)
					.setOnUpdate((float v) =>
					{
						_Slider.value = v;
					})
					.setOnComplete(() =>
					{
						isAnim = false;
					});
			});

		// Vitality values that arrive during the fill animation are dropped, not queued, so the
		// slider shows the next value sent after the animation ends.
		gc.StreamBossVitality
			.Where(_ => !isAnim)
			.Subscribe(v =>
			{
				_Slider.value = v;
			});
	}
}
}
