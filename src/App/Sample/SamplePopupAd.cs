/*
 * Popup with zero open and close animation time and no background mask, which SampleFill1 shows
 * alongside a rectangle ad.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using LansaNo.Core;
using LansaNo.Core.UI;

namespace LansaNo.App.Sample {
public class SamplePopupAd : UIBase {
	protected override float AnimSec {
		get { return 0; }
	}
	public override bool IsBgMask {
		get { return false; }
	}
	
	private void Start() {
	}

	private void Update() {
	}
}
}
