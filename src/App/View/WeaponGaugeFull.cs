/*
 * Shows this Image fully opaque while the weapon gauge value is at least 1 and hides it below
 * that.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using LansaNo.App;
using LansaNo.Core;

namespace LansaNo.App.View
{
	public class WeaponGaugeFull : MonoBehaviour
	{
		void Start()
		{
            var img = gameObject.GetImage();
            var gameController = Singleton<GameController>.Instance;
            gameController.StreamWeaponGauge
                .Where(v => v < 1.0f)
                .Subscribe(_ =>
            {
                //alpha
                img.SetColorA(0.0f);
            }).AddTo(gameObject);
            // The two filters split the stream at 1.0 with no overlap, so each value sets exactly
            // one alpha.
            gameController.StreamWeaponGauge
                .Where(v => v >= 1.0f)
                .Subscribe(_ =>
            {
                //alpha
                img.SetColorA(1.0f);
            }).AddTo(gameObject);
        }

	}
}
