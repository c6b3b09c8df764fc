/*
 * Moves a sprite over half a second to the screen edge that matches each swipe direction, stopping
 * it just inside the camera view. A new swipe cancels any tween that is still running first.
 */
using System;
using UnityEngine;
using UniRx;
using LansaNo.Core;
using LansaNo.Touch;

namespace LansaNo.App.Sample {
public class SampleSwipe : MonoBehaviour {
	private void Start() {
		// The view edges and sprite size are read once here, so later camera or sprite changes are
		// not reflected.
		var maxPos = Camera.main.ViewportToWorldPoint(new Vector3(1, 1, 0));
		var minPos = Camera.main.ViewportToWorldPoint(new Vector3(0, 0, 0));
		// Half the sprite's size is taken off or added to each edge so the sprite stops fully on
		// screen. For example, a sprite 2 units tall stops 1 unit below the top.
		var size = GetComponent<SpriteRenderer>().bounds.size * .5f;
		
		var obsUp = GetComponent<IObservableSwipeUp>(); if(obsUp != null) {
			obsUp.OnSwipeUp().Subscribe(_ => {
				LeanTween.cancel(this.gameObject);
				LeanTween.moveY(this.gameObject, maxPos.y - size.y, .5f);
			});
		}
		var obsDown = GetComponent<IObservableSwipeDown>(); if(obsDown != null) {
			obsDown.OnSwipeDown().Subscribe(_ => {
				LeanTween.cancel(this.gameObject);
				LeanTween.moveY(this.gameObject, minPos.y + size.y, .5f);
			});
		}
		var obsRight = GetComponent<IObservableSwipeRight>(); if(obsRight != null) {
			obsRight.OnSwipeRight().Subscribe(_ => {
				LeanTween.cancel(this.gameObject);
				LeanTween.moveX(this.gameObject, maxPos.x - size.x, .5f);
			});
		}
		var obsLeft = GetComponent<IObservableSwipeLeft>(); if(obsLeft != null) {
			obsLeft.OnSwipeLeft().Subscribe(_ => {
				LeanTween.cancel(this.gameObject);
				LeanTween.moveX(this.gameObject, minPos.x + size.x, .5f);
			});
		}
	}

	private void Update() {
	}
}
}
