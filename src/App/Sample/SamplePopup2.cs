/*
 * Popup that only turns off the background mask; everything else comes from UIBase.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using LansaNo.Core;
using LansaNo.Core.UI;

namespace LansaNo.App.Sample {
public class SamplePopup2 : UIBase {
	public override bool IsBgMask{ get{ return false; } }
	
	private void Start() {
	}

	private void Update() {
	}
}
}
