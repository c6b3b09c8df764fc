/*
 * Each frame turns the object toward its direction of travel, which is taken from its position
 * change since the last frame.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

namespace LansaNo.App.Action {
// 向きを走る方向に自動調整
public class ActionAdjustDir : LansaNo.Utility.ActionBase, IActionEnemy {
	public bool IsBack { get; set; }

	public void StartAction() {
		// 複数的生成ならやらない
		if(GetComponent<EnemyProvider>().IsDivisionType) return;
		// 回転するならやらない
		if(GetComponent<ActionCircle>()) return;
		
		var oldpos = transform.position;
		_Update = () => {
			var ang = Mathf.Atan2(transform.position.y-oldpos.y, transform.position.x-oldpos.x);
			// With -90 the sprite's up axis points along the motion, and with -270 it points the
			// opposite way. When the object has not moved, Atan2(0,0) gives 0, so it faces as if
			// moving right.
			var rev = IsBack ? -270 : -90;
			// 移動量による向き修正
			transform.eulerAngles = new Vector3(0, 0, ang*Mathf.Rad2Deg+rev);
			oldpos = transform.position;
		};
	}
	public void FinishAction() {
		SetNothing();
		IsBack = false;
	}
}
}
