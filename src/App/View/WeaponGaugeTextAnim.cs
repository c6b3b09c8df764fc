/*
 * Shows the gauge percentage, hides the text below full, and while full runs a looping fade and
 * scale pulse that is cancelled and reset when the gauge drops.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using LansaNo.App;
using LansaNo.Core;

namespace LansaNo.App.View
{
    public class WeaponGaugeTextAnim : MonoBehaviour
    {
		/// <summary>
		/// bump呼びだし～終了までの秒数
		/// </summary>
		[SerializeField]
		private float _AnimSec = 1.0f;

		/// <summary>
		/// −1 marks that no fade tween is running; it holds the uniqueId of the fade so it can be
		/// cancelled later.
		/// </summary>
		private int _UniqueId = -1;


		void Start()
        {
            var rect = gameObject.GetRectTransform();
            var txt = gameObject.GetText();
			var gameController = Singleton<GameController>.Instance;
			gameController.StreamWeaponGauge.Subscribe(v =>
            {
                txt.text = string.Format("{0}", Mathf.CeilToInt(v * 100.0f));
            }).AddTo(gameObject);
			gameController.StreamWeaponGauge
				.Where(v => v < 1.0f)
                .Subscribe(_=> 
			{
				// Below full the text is transparent at normal scale, so it is visible only while
				// the pulse runs.
				txt.SetColorA(0.0f);
				rect.SetScale(1.0f, 1.0f, 1.0f);

				// The fade is cancelled by its id and the scale tween by its target rect, because
				// they are separate tweens.
				LeanTween.cancel(_UniqueId);
				LeanTween.cancel(rect);
				_UniqueId = -1;
			}).AddTo(gameObject);

			// At full, the text fades from 1 to 0 over _AnimSec and the rect scales towards 1.5
			// over the same time, both looping 999 times. The fade's id is stored for the reset
			// branch.
			gameController.StreamWeaponGauge
				.Where(v => v >= 1.0f)
                .Subscribe(_ =>
			{
				//bump
				_UniqueId = LeanTween.value(1.0f, 0.0f, _AnimSec)
					.setOnUpdate((v) =>
					{
						// The tween value drives only the text alpha.
						txt.SetColorA(v);
					})
					.setLoopCount(999).uniqueId;

				//scale
				LeanTween.scale(rect, Vector3.one * 1.5f, _AnimSec)
					.setLoopCount(999);
			}).AddTo(gameObject);
		}
	}

}
