/*
 * Test screen with three optional buttons. Two of them toggle a banner ad and a rectangle ad on
 * and off, tracking visibility in local flags. The third opens the SamplePopupAd UI together with
 * a popup rectangle ad, which is hidden when that UI closes.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using LansaNo.Core.UI;
using LansaNo.Ad;

namespace LansaNo.App.Sample {
public class SampleFill1 : UIBase {
	[SerializeField] Button	_BtnAdBanner;
	[SerializeField] Button	_BtnAdRectangle;
	[SerializeField] Button	_BtnAdPopup;

	public override bool IsEnableBg{ get{ return false; }}
	
	private void Start() {
		bool isShowAdBanner = false;
		if(_BtnAdBanner != null) {
			// ThrottleFirst drops clicks that arrive within ClickInterval seconds of the last
			// accepted one, so a quick double tap cannot toggle twice.
			_BtnAdBanner.OnClickAsObservable().ThrottleFirst(System.TimeSpan.FromSeconds(Utility.Utility.ClickInterval)).Subscribe(_ => {
				isShowAdBanner = !isShowAdBanner;
				if(isShowAdBanner) {
					AdBanner.Show();
				} else {
					AdBanner.Hide();
				}
			});
		}

		bool isShowAdRectangle = false;
		if(_BtnAdRectangle != null) {
			_BtnAdRectangle.OnClickAsObservable().ThrottleFirst(System.TimeSpan.FromSeconds(Utility.Utility.ClickInterval)).Subscribe(_ => {
				isShowAdRectangle = !isShowAdRectangle;
				if(isShowAdRectangle) {
					AdRectangle.Show();
				} else {
					AdRectangle.Hide();
				}
			});
		}

		if(_BtnAdPopup != null) {
			_BtnAdPopup.OnClickAsObservable().ThrottleFirst(System.TimeSpan.FromSeconds(Utility.Utility.ClickInterval)).Subscribe(_ => {
				UIManager.Instance.Show("SamplePopupAd")
					.SetClose(() => {
						AdRectanglePopup.Hide();
					});
				AdRectanglePopup.Show();
			});
		}
	}

	private void Update() {
	}
}
}
