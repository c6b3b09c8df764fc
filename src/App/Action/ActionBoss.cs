/*
 * Links an enemy's vitality to the boss display in GameController. Start reports full vitality and
 * sends BossAppear. Each frame a changed rate is forwarded, and at zero or below the kill effect
 * plays and KillBoss is called. Finish reports zero and sends BossDissapear only if that report
 * returns true.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using LansaNo.Core;

namespace LansaNo.App.Action {
public class ActionBoss : LansaNo.Utility.ActionBase, IActionEnemy {
	public void StartAction() {
		StartActionEx();

		var game = Singleton<GameController>.Instance;
		var prov = GetComponent<EnemyProvider>();
		var oldVitalityRate = prov.VitalityRate;
		_Update = () => {
			// Only changes are reported, so the display is not updated on frames where vitality
			// stays the same.
			if(prov.VitalityRate != oldVitalityRate) {
				oldVitalityRate = prov.VitalityRate;
				game.SetBossVitalityRate(prov.Id, prov.VitalityRate);
				if(prov.VitalityRate <= 0) {
					CreateKillEffect();
					KillBoss();
				}
			}
		};
		game.SetBossVitalityRate(prov.Id, 1);
		game.SendEvent(GameEvent.BossAppear);

		// 表示関連
		if(game.LowestScore == null) game.LowestScore = prov.Score;
	}
	public void FinishAction() {
		FinishActionEx();
		
		SetNothing();
		var game = Singleton<GameController>.Instance;
		var prov = GetComponent<EnemyProvider>();
		if(game.SetBossVitalityRate(prov.Id, 0, false)) {
			game.SendEvent(GameEvent.BossDissapear);
		}
	}

	protected virtual void StartActionEx() {}
	protected virtual void KillBoss() {}
	protected virtual void FinishActionEx() {}

	private void CreateKillEffect() {
		// エフェクトを出すターゲット
		GameObject body = transform.Find("Body")?.gameObject;
		body = body ?? gameObject.FindObject("Body");

		// エフェクト
		for(int i = 1; i <= 10; ++i) {
			// Integer Random.Range excludes its upper bound, so each of the ten effects lands from
			// -2 to 1.5 units away from the body on each axis.
			var pos = (body ? body.transform.position : transform.position) + 
				new Vector3(UnityEngine.Random.Range(-4, 4) * 0.5f, UnityEngine.Random.Range(-4, 4) * 0.5f, 0);
			EffectManager.Instance?.Activate(EffectType.Kill, pos);
		}
		SoundManager.Instance?.PlaySe(SoundManager.Se.EnemyDie);
	}
}
}
