/*
 * Runs a stage from the GameController status and event streams. On Play it instantiates the
 * formation prefab for the saved phase. A per-frame check then waits until all of that formation's
 * IActionOrder components report done and no phase enemies remain, and moves on to the next phase.
 * GameOver, Retry and StageClear end play and call SetNothing, and GameOver and Retry also destroy
 * the live formation. A Death event sends GameOver only while play is active.
 */
using System.Linq;
using UnityEngine;
using UniRx;
using LansaNo.App.View;

namespace LansaNo.App.Action
{
	/// <summary>
	/// ステージ進行 DataLevelDesignのフェーズ毎に編隊を出し、自機がやられたらゲームオーバーにする
	/// </summary>
	public class StageDirector : LansaNo.Utility.ActionBase
	{
		[SerializeField] private DataLevelDesign _Asset = null;

		/// <summary>
		/// Tracks StreamStageIndex; Phases reads through it on every access, so a new index
		/// switches the phase list.
		/// </summary>
		private int _StageIndex;
		private GameObject _Formation;

		private System.Collections.Generic.List<DataLevelDesign.PhaseData> Phases { get { return _Asset.LevelDesign[_StageIndex].PhaseList; } }

		/// <summary>始めるフェーズ (セーブの進行から)</summary>
		private int StartPhaseIndex { get { return Mathf.Min(SaveManager.Instance.Game.ProgressPhaseIndex, Phases.Count - 1); } }

		private void Start()
		{
			var game = GameController.Instance;
			// Closure flag that gates Death, so a death after game over or stage clear does not
			// send GameOver a second time.
			var isPlay = false;

			game.StreamStageIndex.Subscribe(i => _StageIndex = i);

			// 初期化 (進行中のフェーズを表示)
			game.StreamStatus.Where(s => s == GameStatus.Init)
				.Subscribe(_ => game.PhaseGauge = GetGaugeData(StartPhaseIndex));

			// プレイ開始 (途中のフェーズからなら得点補正)
			game.StreamStatus.Where(s => s == GameStatus.Play)
				.Subscribe(_ =>
				{
					isPlay = true;
					var index = StartPhaseIndex;
					// The skip score is applied only when play resumes past phase 0. For example,
					// saved progress 9 with 5 phases is clamped by StartPhaseIndex to 4, so
					// PhaseSkip is taken from Phases[4].
					if (index > 0) game.PhaseSkip = Phases[index].Skip;
					StartPhase(index);
				});

			// 終了
			game.StreamStatus.Where(s => s == GameStatus.GameOver || s == GameStatus.Retry)
				.Subscribe(_ =>
				{
					isPlay = false;
					SetNothing();
					if (_Formation != null) Destroy(_Formation);
				});
			game.StreamEvent.Where(e => e == GameEvent.StageClear)
				.Subscribe(_ =>
				{
					isPlay = false;
					SetNothing();
				});

			// 自機がやられた
			game.StreamEvent.Where(e => e == GameEvent.Death).Where(_ => isPlay)
				.Subscribe(_ => game.SendStatus(GameStatus.GameOver));
		}

		/// <summary>
		/// フェーズの編隊を出し、終わったら次のフェーズへ
		/// </summary>
		private void StartPhase(int index)
		{
			var game = GameController.Instance;
			var phase = Phases[index];
			Debug.Log($"Phase {index + 1}/{Phases.Count} {phase.Name}");

			// Phase counters are set before the formation spawns, so enemies created during
			// Instantiate count from zero.
			game.IsAllKillPhase = phase.IsAllKill;
			game.PhaseEnemyNum = 0;
			_Formation = Instantiate(phase.Prefab, transform);
			game.PhaseGauge = GetGaugeData(index);

			// The order components are captured once, so the done check sees only components that
			// exist on the formation at spawn.
			var orders = _Formation.GetComponents<IActionOrder>();
			_Update = () =>
			{
				// Both conditions must hold: the orders have finished issuing and every spawned
				// enemy is gone.
				if (orders.All(o => o.IsDone()) && game.PhaseEnemyNum <= 0)
				{
					Destroy(_Formation);
					SetNothing();
					// Nothing starts after the last phase, and the check was already replaced by
					// SetNothing.
					if (index + 1 < Phases.Count) StartPhase(index + 1);
				}
			};
		}

		private PhaseGauge.Data GetGaugeData(int index)
		{
			var data = new PhaseGauge.Data { CurrentPhaseIndex = index };
			// Lists every boss phase for the gauge; for example, IsBoss on phases 2 and 5 gives
			// [2, 5].
			data.BossPhaseIndex = Enumerable.Range(0, Phases.Count).Where(i => Phases[i].IsBoss).ToList();
			return data;
		}
	}
}
