/*
 * Makes a sprite draggable. Drag start records the grab offset, and each drag event moves the
 * object by that offset and lifts it to Ignore Raycast and one sorting order higher. Drag end
 * restores the layer and order a frame later. Touch down and touch up are only logged.
 */
using System;
using UnityEngine;
using UniRx;
using LansaNo.Core;
using LansaNo.Touch;

namespace LansaNo.App.Sample {
public class SampleDrag : MonoBehaviour {
	private void Start() {
		var render = gameObject.GetSpriteRenderer();
		var layerDef = gameObject.layer;
		var layerIgnore = LayerMask.NameToLayer("Ignore Raycast");
		var sorting = render.sortingOrder;

		Vector3 offset = Vector3.zero;
		
		var obsDDown = GetComponent<IObservableDragStart>(); if(obsDDown != null) {
		obsDDown.OnDragStart().Subscribe(pos => {
				offset = pos - transform.position;
			});
		}
		var obsDrag = GetComponent<IObservableDrag>(); if(obsDrag != null) {
			obsDrag.OnDrag().Subscribe(pos => {
				transform.position = pos - offset;
				gameObject.layer = layerIgnore;
				render.sortingOrder = sorting+1;
			});
		}
		var obsDUp = GetComponent<IObservableDragEnd>(); if(obsDUp != null) {
			obsDUp.OnDragEnd().Subscribe(pos => {
				Debug.Log($"OnDragEnd {gameObject.name}");
				// Restoring is put off by one frame, so the object stays on Ignore Raycast and
				// drawn above others through the frame in which the drag ends.
				Observable.NextFrame().Subscribe(_ => {
					gameObject.layer = layerDef;
					render.sortingOrder = sorting;
				});
			});
		}
		var obsDwn = GetComponent<IObservableTouchDown>(); if(obsDwn != null) {
			obsDwn.OnTouchDown().Subscribe(pos => {
				Debug.Log($"OnTouchDown {gameObject.name}");
			});
		}
		var obsUp = GetComponent<IObservableTouchUp>(); if(obsUp != null) {
			obsUp.OnTouchUp().Subscribe(_ => {
				Debug.Log($"OnTouchUp {gameObject.name}");
			});
		}
	}

	private void Update() {
	}
}
}
