/*
 * Runs the example MainScene frame by frame to check enemy scoring, mid-phase skip scoring, boss
 * actions on vitality, the special-attack gauge, pooled enemy cleanup, gauge views, stage clear
 * and game over. Boot gives each call its own save folder, and when a seed is passed it writes and
 * saves it, then rebuilds so the scene reads the save back. Play waits for the tap prompt, presses
 * start and returns a Watch that the tests read for status, score, gauge, coins and seen events.
 * Most tests then step with MainScene.Until, aiming or charging through StageRun on each step.
 * UnitRulesTests also uses Boot.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using LansaNo.App;
using LansaNo.App.Action;
using UnityEngine;
using Xunit;

namespace Tests
{
	/// ステージ・必殺技・ボス・ゲームオーバー (example の MainScene で)
	public class StageTests
	{
		/// 新しいセーブ (オープニングは見た) で起動 (seed があれば書いて保存し、再起動して読み直す)
		internal static MainScene.Handles Boot(Action<SaveManager.GameData> seed = null)
		{
			Host.Reset();
			// A fresh GUID folder under the temp path on every call keeps one test's save file out
			// of the next.
			MainScene.SaveDir = Path.Combine(Path.GetTempPath(), "lansano-tests", Guid.NewGuid().ToString("N"));
			var h = MainScene.Build();
			var save = SaveManager.Instance;
			// These go on the live save instance, and when a seed is given Save below writes them
			// to disk together with the seed's changes.
			save.Game.PlayCount = 1;
			save.Game.ScenarioFlag.EventNo = 0;
			if (seed == null) return h;
			seed(save.Game);
			save.Save();
			// The second build is what gets returned, so the handles belong to a scene that loaded
			// the saved data.
			Host.Reset();
			return MainScene.Build();
		}

		/// タイトルを抜けてタップ、プレイ開始
		internal static StageRun.Watch Play(MainScene.Handles h)
		{
			var w = new StageRun.Watch(false);
			// Fails the test if the tap prompt has not been seen within 10f.
			Assert.True(MainScene.Until(() => w.Saw(GameEvent.WaitTap), 10f));
			MainScene.Click(h.StartButton);
			StageRun.Grab(h);
			Assert.Equal(GameStatus.Play, w.Status);
			return w;
		}

		[Fact]
		public void EnemiesKilledScoreTheirScores()
		{
			var h = Boot();
			var w = Play(h);
			var scored = new HashSet<UnitEnemyBase>();
			CustomInteger sum = 0;
			Action count = () =>
			{
				// Diamond enemies are left out of the expected sum.
				foreach (var e in GameObject.FindGameObjectWithTag("Pooler/Enemy").GetComponentsInChildren<UnitEnemyBase>())
					if (e.IsDead && !(e is UnitEnemyDiamond) && scored.Add(e)) sum += e.Score;
				// Enemies that are alive again are dropped from the set, so a pooled enemy that is
				// reused and killed again scores again.
				scored.RemoveWhere(e => !e.IsDead);
			};
			Host.Updating += count;
			// The result is not asserted, so reaching the 4.5f limit while still playing is fine.
			MainScene.Until(() => w.Status != GameStatus.Play, 4.5f, () => StageRun.Aim(h));
			Host.Updating -= count;
			Assert.True(GameController.Instance.CrashedEnemyCount > 0);
			Assert.True(w.Score > 0);
			// The only score in this window comes from killed enemies' Score values.
			Assert.Equal(sum, w.Score);
		}

		[Fact]
		public void FromAMidPhaseHitsScoreInStepsUpToItsSkipScore()
		{
			var h = Boot(save => save.ProgressPhaseIndex = 4);
			var w = Play(h);
			var skip = h.LevelDesign.LevelDesign[0].PhaseList[4].Skip.Score;
			// Example: a skip score of 1000 and a correction number of 10 give a step of 100.
			var step = skip / h.Game.PhaseSkipScoreCorrectionNum;
			// Adding almost a whole skip (950 in the example) must still leave the score at one
			// step (100).
			GameController.Instance.AddScore(skip - step / 2);
			Assert.Equal(new CustomInteger(step), w.Score);
			while (w.Score < skip) GameController.Instance.AddScore(1);
			// The single-point adds must land exactly on the skip score without passing it.
			Assert.Equal(new CustomInteger(skip), w.Score);
		}

		[Fact]
		public void ABossActionOnItsVitalityStartsPastAnActionWithNoCondition()
		{
			Boot();
			Host.Frame();
			var go = new GameObject("Boss");
			var director = go.AddComponent<ActionDirector>();
			// One idle gets empty condition data and the next gets none at all; the line action
			// after them must still start on its own condition.
			go.AddComponent<ActionIdol>().SetData(new ActionDefaultData { ActionConditionData = new ActionConditionData() });
			go.AddComponent<ActionIdol>().SetData(new ActionDefaultData());
			go.AddComponent<ActionLine>().SetData(new ActionLineData
			{
				ActionConditionData = new ActionConditionData { Type = ActionConditionData.StartType.VitalityRate, Value = 0.5f },
			});
			director.StartAction();
			Host.Frame();
			// At full vitality the boss has not moved from the origin.
			Assert.Equal(Vector3.zero, go.transform.position);
			// A rate of 0.4 is below the 0.5 threshold, so the line action starts and moves the
			// object along positive x.
			GameController.Instance.SetBossVitalityRate(1, 0.4f);
			Host.Frame();
			Assert.True(go.transform.position.x > 0f);
		}

		[Fact]
		public void GaugeFillsThenSpecialAttackFinishes()
		{
			var h = Boot();
			var w = Play(h);
			var game = GameController.Instance;
			// The number of kills needed to fill the gauge for the first weapon at level 1.
			var need = WeaponManager.GetWeaponData(TutorialWeapon.FirstWeaponNo, 1).Special.GaugeEnemyNum;
			Assert.True(MainScene.Until(() => w.Gauge >= 1f || w.Status != GameStatus.Play, 60f, () =>
			{
				StageRun.Aim(h);
				// On every step the gauge is full exactly when the kill count has reached that
				// number, never earlier or later.
				Assert.Equal(game.CrashedEnemyCount >= need, w.Gauge >= 1f);
			}));
			Assert.True(w.Gauge >= 1f);
			MainScene.Click(h.WeaponButton);
			Host.Frame();
			Assert.True(w.Saw(GameEvent.SpecialAttack));
			// Firing empties the gauge at once.
			Assert.Equal(0f, w.Gauge);
			Assert.True(MainScene.Until(() => w.Saw(GameEvent.SpecialAttackFinished), 3f, () => StageRun.Aim(h)));
		}

		[Fact]
		public void AFreedEnemyLeavesNoGunCopyInThePool()
		{
			var h = Boot();
			Host.Frame();
			var formation = UnityEngine.Object.Instantiate(h.Prefabs["ZigZag"]);
			var gun = formation.transform.Find("Gun").gameObject;
			// Swaps the formation gun's GenerateDirector for a ShooterInvoker before the formation
			// runs.
			UnityEngine.Object.DestroyImmediate(gun.GetComponent<GenerateDirector>());
			gun.AddComponent<ShooterInvoker>();
			// 15 seconds gives the formation's enemies time to be freed back into the pool.
			Host.Seconds(15f);
			var freed = GameObject.FindGameObjectWithTag("Pooler/Enemy").GetComponentsInChildren<UnitEnemyBase>(true).Where(e => !e.gameObject.activeSelf).ToList();
			Assert.NotEmpty(freed);
			// No freed, inactive enemy may keep a Shooter anywhere below it, inactive children
			// included.
			Assert.All(freed, e => Assert.Null(e.GetComponentInChildren<Shooter>(true)));
		}

		[Fact]
		public void GaugeViewsLetGoOfTheGaugeWhenDestroyed()
		{
			Boot();
			Host.Frame();
			var gauge = UnityEngine.Object.FindObjectOfType<LansaNo.App.View.WeaponGauge>().GetComponent<UnityEngine.UI.Image>();
			var full = UnityEngine.Object.FindObjectOfType<LansaNo.App.View.WeaponGaugeFull>().GetComponent<UnityEngine.UI.Image>();
			var text = UnityEngine.Object.FindObjectOfType<LansaNo.App.View.WeaponGaugeText>().GetComponent<UnityEngine.UI.Text>();
			var anim = UnityEngine.Object.FindObjectOfType<LansaNo.App.View.WeaponGaugeTextAnim>().GetComponent<UnityEngine.UI.Text>();
			UnityEngine.Object.Destroy(gauge.gameObject);
			UnityEngine.Object.Destroy(full.gameObject);
			// Unity's Destroy takes effect at the end of the frame, so one frame passes before the
			// gauge changes.
			Host.Frame();
			GameController.Instance.WeaponGauge = 1f;
			Host.Frame();
			Assert.Equal(0f, gauge.fillAmount);
			Assert.Equal(0f, full.color.a);
			// All four views still read 0 after the gauge is set to 1.
			Assert.Equal(new[] { "0", "0" }, new[] { text.text, anim.text });
			Assert.Equal(0f, anim.color.a);
		}

		/// <summary>
		/// Stage 0 goes on to stage 1 in round 0, while stage 1 wraps to stage 0 and starts round
		/// 1.
		/// </summary>
		[Theory]
		[InlineData(0, 1, 0)]
		[InlineData(1, 0, 1)]
		public void KillingTheStageBossClearsSavesTheNextStageAndPlaysAnEnding(int stage, int nextStage, int nextRound)
		{
			var h = Boot(save =>
			{
				save.ProgressStageIndex = stage;
				save.ScenarioFlag.StageNo = stage + 1;
				// Starting at phase 4 with weapon 0 at Lv 30 lets the boss be reached and killed
				// within 30f.
				save.ProgressPhaseIndex = 4;
				save.WeaponList[0].Lv = 30;
			});
			var w = Play(h);
			Assert.True(MainScene.Until(() => w.Saw(GameEvent.StageClear) || w.Status != GameStatus.Play, 30f, () => StageRun.Aim(h)));
			Assert.True(w.Saw(GameEvent.StageBoss));
			Assert.True(w.Saw(GameEvent.StageClear));
			var save = SaveManager.Instance;
			Assert.Equal(nextStage, save.Game.ProgressStageIndex);
			Assert.Equal(nextRound, save.Game.ProgressRound);
			StoryScene.Register();
			Assert.True(StoryScene.TapThrough(() => w.Saw(GameEvent.StageClearEventFinished), 60f));
			// Only the wrap from stage 1 plays the scenario ending.
			Assert.Equal(stage == 1, w.Saw(GameEvent.ScenarioFinished));
			// Rebuilding checks that the new stage index was written to disk and not just held in
			// memory.
			Host.Reset();
			MainScene.Build();
			Assert.Equal(nextStage, SaveManager.Instance.Game.ProgressStageIndex);
		}

		[Fact]
		public void DeathEndsTheRunWithCoinsAndRetryInits()
		{
			var h = Boot();
			var w = Play(h);
			var game = GameController.Instance;
			// Charging each step runs the player into death.
			Assert.True(MainScene.Until(() => w.Status == GameStatus.GameOver, 60f, () => StageRun.Charge(h)));
			Assert.True(w.Saw(GameEvent.Death));
			// Example: a score of 250 with a rate of 0.1 gives 25 coins, and a score of 0 still
			// gives 1; the bonus enemy coins are added on top.
			var coins = CustomInteger.Max(w.Score * h.Game.ScoreToCoinRate, 1) + game.BonusEnemyCoin;
			Assert.Equal(coins, w.Coin);
			Assert.Equal(coins, game.TotalCoin);
			Assert.Equal(coins, SaveManager.Instance.Game.Coin);

			// The decide button is not clickable at first, so the test waits for it.
			Assert.True(MainScene.Until(() => h.GameOverDecide.interactable, 10f));
			MainScene.Click(h.GameOverDecide);
			Assert.True(MainScene.Until(() => h.Result.IsShow, 5f));
			Host.Seconds(1f);
			MainScene.Click(h.ResultDecide);
			Assert.True(MainScene.Until(() => w.Status == GameStatus.Init, 5f));
			// A retry starts again from Init with the score reset to zero.
			Assert.Equal(new CustomInteger(0), w.Score);
		}
	}
}
