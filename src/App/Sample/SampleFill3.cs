/*
 * Screen whose only behaviour is a vertical slide. It opens by moving from one canvas height above
 * down to zero in 0.2 seconds, and it closes by moving back up before calling the close callback.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UniRx;
using LansaNo.Core;
using LansaNo.Core.UI;
using LansaNo.Ad;

namespace LansaNo.App.Sample {
public class SampleFill3 : UIBase {
	public override bool IsEnableBg{ get{ return false; }}
	protected override float AnimSec{ get{ return .2f; } }
	
	private void Start() {
	}

	private void Update() {
	}

	public override void OnOpen() {
		base.OnOpen();
	}
	protected override void OpenAnim() {
		var ui = _UI.GetRectTransform();
		ui.SetAnchoredPositionY(_CanvasSize.y);
		LeanTween.moveY(ui, 0, AnimSec);
	}
	protected override void CloseAnim(UnityAction cb) {
		var ui = _UI.GetRectTransform();
		LeanTween.moveY(ui, _CanvasSize.y, AnimSec)
			.setOnComplete(() => {
				cb();
			});
	}
}
}
