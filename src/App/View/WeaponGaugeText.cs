/*
 * Prints the weapon gauge as a whole percentage and moves the text to x = 0 while the gauge is
 * full.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using LansaNo.App;
using LansaNo.Core;

namespace LansaNo.App.View
{
    public class WeaponGaugeText : MonoBehaviour
    {
        void Start()
        {
            var rect = gameObject.GetRectTransform();
            // Captured once at Start so the text can return to its authored position when the
            // gauge drops below full.
            var defaultPosX = rect.anchoredPosition.x;
            var txt = gameObject.GetText();
            var gameController = Singleton<GameController>.Instance;

            gameController.StreamWeaponGauge.Subscribe(v => 
            {
                // Rounds up, so 0.421 shows 43 and any value above zero shows at least 1.
                txt.text = string.Format("{0}", Mathf.CeilToInt(v * 100.0f));
                // Full gauge moves the text to 0; anything below restores the captured position.
                rect.SetAnchoredPositionX(v < 1.0f ? defaultPosX : 0.0f);                
            }).AddTo(gameObject);
        }
    }

}
