/*
 * Logs a message on double-touch down and on double-touch up, subscribing only to whichever of the
 * two observable interfaces this object has.
 */
using System;
using UnityEngine;
using UniRx;
using LansaNo.Core;
using LansaNo.Touch;

namespace LansaNo.App.Sample {
public class SampleDoubleTouch : MonoBehaviour {
	private void Start() {
		var obs1 = GetComponent<IObservableDoubleTouchDown>();
		if(obs1 != null) {
		obs1.OnDoubleTouchDown().Subscribe(pos => {
			Debug.Log("OnDoubleTouchDown");
		});
		}
		var obs2 = GetComponent<IObservableDoubleTouchUp>();
		if(obs2 != null) {
		obs2.OnDoubleTouchUp().Subscribe(pos => {
			Debug.Log("OnDoubleTouchUp");
		});
		}
	}

	private void Update() {
	}
}
}
