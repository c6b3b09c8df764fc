/*
 * Fades every child sprite in from fully transparent. Awake sets their alpha to zero, and
 * StartAction raises it linearly over _Sec seconds before stopping the per-frame update.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using LansaNo.Core;

namespace LansaNo.App.Action {
// α値を加算して出現
public class ActionAppearAlpha : LansaNo.Utility.ActionBase, IActionEnemy {
	[SerializeField] private float _Sec = 0.3f;
	private List<SpriteRenderer> _Sprites = new List<SpriteRenderer>();

	void Awake() {
		_Sprites = GetComponentsInChildren<SpriteRenderer>().ToList();
		_Sprites.ForEach(s => s.SetColorA(0));
	}

	public void StartAction() {
		float timer = 0;
		// The lower bound keeps timer/_Sec from dividing by zero.
		_Sec = Mathf.Max(_Sec, 0.01f);
		_Update = () => {
			timer += Time.deltaTime;
			if(timer >= _Sec) {
				// Clamping makes the last frame land exactly on alpha 1.
				timer = _Sec;
				SetNothing();
			}
			_Sprites.ForEach(s => s.SetColorA(timer/_Sec));
		};
	}
	public void FinishAction() {
		SetNothing();
	}
}
}
