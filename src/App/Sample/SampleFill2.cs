/*
 * Debug screen that slides in from the right and back out in 0.1 seconds. When opened it shows
 * screen density and native size, and it has buttons for a native alert and a review page.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UniRx;
using LansaNo.Core;
using LansaNo.Core.UI;
using LansaNo.Ad;

namespace LansaNo.App.Sample {
public class SampleFill2 : UIBase {
	public override bool IsEnableBg{ get{ return false; }}
	protected override float AnimSec{ get{ return .1f; } }
	
	private void Start() {
		var objBtnAlert = _UI.FindEx("ButtonAlert"); if(objBtnAlert != null) {
		var btnAlert = objBtnAlert.GetButton(); if(btnAlert != null) {
			btnAlert.OnClickAsObservable().ThrottleFirst(System.TimeSpan.FromSeconds(Utility.Utility.ClickInterval)).Subscribe(_ => {
				// The last two arguments name this GameObject and the method CallbackAlert, so the
				// alert result can be delivered back to it by name as a string.
				Plugins.ShowAlert("test", "あああああああああ", "cancel", "decide", this.gameObject.name, "CallbackAlert");
			});
		}}
		var objBtnReview = _UI.FindEx("ButtonReview"); if(objBtnReview != null) {
		var btnReview = objBtnReview.GetButton(); if(btnReview != null) {
			btnReview.OnClickAsObservable().ThrottleFirst(System.TimeSpan.FromSeconds(Utility.Utility.ClickInterval)).Subscribe(_ => {
				Plugins.ShowReviewPage("YOUR_APP_STORE_ID");
			});
		}}
	}

	private void Update() {
	}

	public override void OnOpen() {
		base.OnOpen();
		// デバッグ用
		_UI.FindEx("TextDpi").GetText().text = $"dpi:{Plugins.GetDensity()}";
		_UI.FindEx("TextScreen").GetText().text = $"native\nw:{AdUtility.GetNativeWidth()}\nh:{AdUtility.GetNativeHeight()}";
	}
	protected override void OpenAnim() {
		var ui = _UI.GetRectTransform();
		// The screen starts one canvas width to the right, so the tween to zero slides it in from
		// the right edge.
		ui.SetAnchoredPositionX(_CanvasSize.x);
		LeanTween.moveX(ui, 0, AnimSec);
	}
	protected override void CloseAnim(UnityAction cb) {
		var ui = _UI.GetRectTransform();
		LeanTween.moveX(ui, _CanvasSize.x, AnimSec)
			.setOnComplete(() => {
				// cb runs only after the slide-out has finished.
				cb();
			});
	}

	private void CallbackAlert(string index) {
		switch(index) {
		// "0" is logged as decide and "1" as cancel; any other value does nothing.
		case "0":
	        Debug.Log("CallbackAlert decide");
			break;
		case "1":
	        Debug.Log("CallbackAlert cancel");
			break;
		}
    }
}
}
