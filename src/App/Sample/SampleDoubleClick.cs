/*
 * Logs a message on double-click down and on double-click up, subscribing only to whichever of the
 * two observable interfaces this object has.
 */
using System;
using UnityEngine;
using UniRx;
using LansaNo.Core;
using LansaNo.Touch;

namespace LansaNo.App.Sample {
public class SampleDoubleClick : MonoBehaviour {
	private void Start() {
		var obs1 = GetComponent<IObservableDoubleClickDown>();
		if(obs1 != null) {
		obs1.OnDoubleClickDown().Subscribe(pos => {
			Debug.Log("OnDoubleClickDown");
		});
		}
		var obs2 = GetComponent<IObservableDoubleClickUp>();
		if(obs2 != null) {
		obs2.OnDoubleClickUp().Subscribe(pos => {
			Debug.Log("OnDoubleClickUp");
		});
		}
	}

	private void Update() {
	}
}
}
