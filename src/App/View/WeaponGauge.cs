/*
 * Mirrors GameController's weapon gauge stream onto this object's Image fill amount, with the
 * subscription disposed together with the GameObject.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using LansaNo.Core;
using LansaNo.App;

namespace LansaNo.App.View
{
    /// <summary>
    /// 武器ゲージ
    /// </summary>
	public class WeaponGauge : MonoBehaviour
	{
		void Start()
		{
            var img = gameObject.GetImage();
            var gameController = Singleton<GameController>.Instance;
            gameController.StreamWeaponGauge.Subscribe(v => 
            {
                img.fillAmount = v;
            }).AddTo(gameObject);
        }                
	}
}
