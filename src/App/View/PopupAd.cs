/*
 * Popup that brings up a rectangle ad in its own slot. DelayPopup waits AdPopupDelay seconds, then
 * shows the background and the popup ad while hiding the normal rectangle ad; OnClose reverses the
 * swap.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using LansaNo.Ad;
using LansaNo.Core;
using LansaNo.Core.UI;

namespace LansaNo.App.View
{
    public class PopupAd : UIBase
    {
        [SerializeField]
        private DataSystem _DataSystem;
        [SerializeField]
        private GameObject _Bg;

        void Start()
        {
            
        }

        System.Collections.IEnumerator DelayPopup()
        {
            yield return new WaitForSeconds(_DataSystem.AdPopupDelay);

            _Bg.SetActive(true);
            AdRectanglePopup.Show();
            AdRectangle.Hide();
        }

        public override void OnClose()
        {
            base.OnClose();
            
            AdRectanglePopup.Hide();
            AdRectangle.Show();
        }
    }
}
