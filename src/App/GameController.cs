/*
 * Keeps one play session's score, coins, stage index, equipped weapons and weapon list, and
 * exposes each as an observable stream for other components. Awake loads saved coins, stage index
 * and equipment. Start subscribes handlers to the status and event streams, republishes equipment
 * and the weapon list, then sends Init. After that, state changes run through SendStatus and
 * SendEvent: Init resets session counters, GameOver settles coins and saves, Retry restores the
 * stage index and re-sends Init, and StageClear advances saved progress. Weapon level changes
 * update the save, then refresh the weapon list and equipment streams so subscribers get the new
 * parameters.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using UniRx;
using System.Linq;
using LansaNo.App.View;
using LansaNo.Ad;

namespace LansaNo.App {
	//=========================================================
	// アプリケーション管制官
	//=========================================================
	public class GameController : Core.Singleton<GameController> {
		/// <summary>
		/// ConfirmParameter skips the coin payout when this is unassigned; CalcTutorialBonus,
		/// IsPresent and GetPresentCoin read it without a check.
		/// </summary>
		[SerializeField] private DataGame _Asset = null;
		/// <summary>
		/// StageClear returns without advancing progress when this is unassigned.
		/// </summary>
		[SerializeField] private DataLevelDesign _AssetLevelDesign = null;

		public CustomInteger EnemyVitilityRate { get; set; } = 1; // 敵の耐久力のレート
		public CustomInteger EnemyScoreRate { get; set; } = 1; // 敵の得点のレート


		/// <summary>
		/// Taken from this GameObject in Awake. Every read of Id calls GetID, so with
		/// IdentificationManager each read returns a new number.
		/// </summary>
		private IID _Id = null;

		/// <summary>
		/// Subjects push only to current subscribers and replay nothing. The ReactiveProperty
		/// fields also give a late subscriber the current value, and by default emit only when the
		/// value changes.
		/// </summary>
		private Subject<GameStatus> _StreamStatus = new Subject<GameStatus>();
		private Subject<GameEvent> _StreamEvent = new Subject<GameEvent>();
		private ReactiveProperty<int> _StreamStageIndex = new ReactiveProperty<int>();
		private ReactiveProperty<CustomInteger> _StreamScore = new ReactiveProperty<CustomInteger>();
		private ReactiveProperty<CustomInteger> _StreamTotalCoin = new ReactiveProperty<CustomInteger>();
		private ReactiveProperty<CustomInteger> _StreamCoin = new ReactiveProperty<CustomInteger>();
		private ReactiveProperty<int> _StreamCrashedEnemyCount = new ReactiveProperty<int>();
		private ReactiveProperty<float> _StreamWeaponGauge = new ReactiveProperty<float>();
		private Subject<DataLevelDesign.PhaseSkipData> _StreamPhaseSkip = new Subject<DataLevelDesign.PhaseSkipData>();
		private Subject<PhaseGauge.Data> _StreamPhaseGauge = new Subject<PhaseGauge.Data>();
		private ReactiveProperty<float> _StreamBossVitality = new ReactiveProperty<float>();
		private ReactiveProperty<int> _StreamPhaseEnemyNum = new ReactiveProperty<int>();
		private Subject<EquipData> _StreamEquip = new Subject<EquipData>();
		private Subject<List<WeaponParameter>> _StreamWeaponList = new Subject<List<WeaponParameter>>();

		/// <summary>
		/// Score target taken from the latest phase-skip message; AddScore uses it to pace the
		/// score below this target. Reset to 0 on Init.
		/// </summary>
		private CustomInteger _PhaseSkipScore = 0;
		private List<EquipData> _EquipData = new List<EquipData>();
		private List<WeaponParameter> _WeaponList = new List<WeaponParameter>();
		/// <summary>
		/// Pairs of boss id and remaining rate; SetBossVitalityRate sums the rates into the boss
		/// vitality stream. Cleared on GameOver.
		/// </summary>
		private List<Utility.Param2<int, float>> _BossId = new List<Utility.Param2<int,float>>();

		public IObservable<GameStatus> StreamStatus { get { return _StreamStatus; } }
		public IObservable<GameEvent> StreamEvent { get { return _StreamEvent; } }
		public IObservable<int> StreamStageIndex { get { return _StreamStageIndex; } }
		public IObservable<CustomInteger> StreamScore { get { return _StreamScore; } }
		public IObservable<CustomInteger> StreamTotalCoin { get { return _StreamTotalCoin; } }
		public IObservable<CustomInteger> StreamCoin { get { return _StreamCoin; } }
		public IObservable<int> StreamCrashedEnemyCount { get { return _StreamCrashedEnemyCount; } }
		public IObservable<int> StreamPhaseEnemyNum { get { return _StreamPhaseEnemyNum; } }
		public IObservable<float> StreamWeaponGauge { get { return _StreamWeaponGauge; } }
		public IObservable<float> StreamBossVitality { get { return _StreamBossVitality; } }
		public IObservable<EquipData> StreamEquip { get { return _StreamEquip; } }
		public IObservable<List<WeaponParameter>> StreamWeaponList { get { return _StreamWeaponList; } }
		public IObservable<DataLevelDesign.PhaseSkipData> StreamPhaseSkip { get { return _StreamPhaseSkip; } }
		public IObservable<PhaseGauge.Data> StreamPhaseGauge { get { return _StreamPhaseGauge; } }
		public CustomInteger TotalCoin { get { return _StreamTotalCoin.Value; } set { _StreamTotalCoin.Value = value; } }
		/// <summary>
		/// With IdentificationManager, each read advances the counter, so read it once per object
		/// that needs an ID.
		/// </summary>
		public int Id { get { return _Id.GetID(); } }
		public int CrashedEnemyCount { get { return _StreamCrashedEnemyCount.Value; } set { _StreamCrashedEnemyCount.Value = value; } }
		public bool IsTitleOver { get; set; }
		public bool IsAllKillPhase { get; set; }


		public int PhaseEnemyNum { get { return _StreamPhaseEnemyNum.Value; } set { _StreamPhaseEnemyNum.Value = value; } }
		/// <summary>
		/// These setters only push values into streams. PhaseSkip and PhaseGauge emit on every
		/// assignment, even a repeated value; WeaponGauge emits only when the value changes.
		/// </summary>
		public float WeaponGauge { set { _StreamWeaponGauge.Value = value; } }
		public DataLevelDesign.PhaseSkipData PhaseSkip { set { _StreamPhaseSkip.OnNext(value); } }
		public PhaseGauge.Data PhaseGauge { set { _StreamPhaseGauge.OnNext(value); } }

		/// <summary>
		/// When set, ConfirmParameter raises the final score to at least this value before coins
		/// are paid.
		/// </summary>
		public CustomInteger LowestScore { get; set; }
		/// <summary>
		/// Added on top of the score-based coins at GameOver, and reset to 0 on Init.
		/// </summary>
		public CustomInteger BonusEnemyCoin { get; set; }

		public DataPlayer DataPlayer { get; set; }

		//---------------------------------------------------------
		// [ Unity ] 生成時に呼び出されます
		//---------------------------------------------------------
		private void Awake() {
			_Id = GetComponent<IID>();

			// Session values start at zero, while the coin total and stage index come from the
			// save.
			var save = SaveManager.Instance.Game;

			_StreamScore.Value = 0;
			_StreamTotalCoin.Value = save.Coin;
			_StreamCoin.Value = 0;
			_PhaseSkipScore = 0;
			_StreamStageIndex.Value = save.ProgressStageIndex;

			// Each saved weapon number is equipped in the slot equal to its position in the saved
			// list. For example, [3, 5] gives ApplyEquip(0, 3) and then ApplyEquip(1, 5). IndexOf
			// returns the first match, so a repeated number resolves to its first slot.
			save.EquipWeaponNo.ToList().ForEach(no => {
				ApplyEquip(save.EquipWeaponNo.ToList().IndexOf(no), no);
			});
		}

		//---------------------------------------------------------
		// [ Unity ] 有効になった際に呼び出されます
		//---------------------------------------------------------
		private void Start() {
			// Captured once here; the Retry handler reads ProgressStageIndex from it later.
			var save = SaveManager.Instance.Game;

			// Shared by the closures below. It is set on StageClear and cleared on Init, so phase
			// gauge updates after a clear can't overwrite the ProgressPhaseIndex that StageClear
			// reset to 0.
			bool isClear = false;

			_StreamStatus.Where(s => s == GameStatus.Init)
				.Subscribe(_ => {
					Debug.Log("GameStatus Init");
					_StreamScore.Value = 0;
					_StreamCoin.Value = 0;
					CrashedEnemyCount = 0;
					// Boss vitality starts full at 1f for each new play.
					_StreamBossVitality.Value = 1f;
					BonusEnemyCoin = 0;
					_PhaseSkipScore = 0;
					isClear = false;
				});

			_StreamStatus.Where(s => s == GameStatus.Play)
				.DelayFrame(1)
				.Subscribe(_ => {
					Debug.Log("GameStatus Play");
				});

			_StreamStatus.Where(s => s == GameStatus.GameOver)
				.Subscribe(_ => {
					Debug.Log("GameStatus GameOver");
					ConfirmParameter();
					_BossId.Clear();
					AdBanner.Hide();
					AdRectangle.Show();
				});

			// Runs one frame after Retry. It restores the stage index from the save, which
			// StageClear may have advanced, then re-sends Init so the reset handlers above run
			// again.
			_StreamStatus.Where(s => s == GameStatus.Retry)
				.DelayFrame(1)
				.Subscribe(_ => {
					Debug.Log("GameStatus Retry");
					_StreamStageIndex.Value = save.ProgressStageIndex;
					SendStatus(GameStatus.Init);
					AdBanner.Show();
					AdRectangle.Hide();
				});

			// Subscribed before SetSound's StageClear handler, so progress is saved before the
			// music stops.
			_StreamEvent.Where(x => x == GameEvent.StageClear)
				.Subscribe(_ => {
					StageClear();
					isClear = true;
				});

			StreamPhaseSkip.Subscribe(phase => {
				_PhaseSkipScore = phase.Score;
			});

			StreamPhaseGauge.Where(_ => !isClear)
				.Subscribe(phase => {
					// Keeps the current phase in the save so progress survives between sessions;
					// the save is written to disk by the next SaveManager.Save call.
					save.ProgressPhaseIndex = phase.CurrentPhaseIndex;
				});

			// Subjects don't replay, so a subscriber added after Awake's ApplyEquip calls sees the
			// equipment only through this republish.
			_EquipData.ForEach(equip => {
				_StreamEquip.OnNext(equip);
			});
			ApplyWeaponList();

			SetSound();

			// Sent only after every subscription above and in SetSound exists, so each handler
			// receives this first Init.
			_StreamStatus.OnNext(GameStatus.Init);
			SetDevelopment();

			AdBanner.Show();
		}

		//---------------------------------------------------------
		// 状態を設定
		//---------------------------------------------------------
		public void SendStatus(GameStatus status) {
			// Subscribers run synchronously inside OnNext, except the handlers delayed by
			// DelayFrame, which run one frame later.
			_StreamStatus.OnNext(status);
		}

		//---------------------------------------------------------
		// イベントを設定
		//---------------------------------------------------------
		public void SendEvent(GameEvent ev) {
			_StreamEvent.OnNext(ev);
		}

		//---------------------------------------------------------
		// パラメータを確定する
		//---------------------------------------------------------
		private void ConfirmParameter() {
			var sm = SaveManager.Instance.Game;
			// Runs once per GameOver: counts the play, settles coins, accumulates the score into
			// the saved total and saves.
			sm.PlayCount++;

			if (LowestScore != null) {
				_StreamScore.Value = CustomInteger.Max(_StreamScore.Value, LowestScore);
			}

			if (_Asset != null) {
				// The score is converted to coins with a floor of 1, then the enemy bonus is
				// added. A score of 0 still pays 1 coin plus BonusEnemyCoin.
				CustomInteger coin = CustomInteger.Max(_StreamScore.Value * _Asset.ScoreToCoinRate, 1);
				coin += BonusEnemyCoin;

				// The session coin count and the stored total both grow; the total is then copied
				// into the save.
				_StreamCoin.Value += coin;
				_StreamTotalCoin.Value += coin;
			}

			sm.Coin = _StreamTotalCoin.Value;
			sm.Score += _StreamScore.Value;
			// Counts game overs for IsPresent; CalcPresent resets it to 0.
			sm.PresentInterval++;
			SaveManager.Instance.Save();
		}

		//---------------------------------------------------------
		// チュートリアルのボーナスを取得する
		//---------------------------------------------------------
		public void CalcTutorialBonus() {
			// Nothing is saved here. The new total reaches disk with the next save that writes
			// Coin, such as ConfirmParameter, CalcPresent or SaveWeaponData.
			_StreamCoin.Value += _Asset.TutorialCoin;
			_StreamTotalCoin.Value += _Asset.TutorialCoin;
		}

		//---------------------------------------------------------
		// プレゼントチェック
		//---------------------------------------------------------
		public bool IsPresent { get { return SaveManager.Instance.Game.PresentInterval % _Asset.PresentInterval == 0; } }

		//---------------------------------------------------------
		// プレゼントのコイン枚数を取得できる
		//---------------------------------------------------------
		public CustomInteger GetPresentCoin { get { return _StreamCoin.Value * (_Asset.PresentCoinRatio - 1f); } }

		//---------------------------------------------------------
		// プレゼントのコインを計算する
		//---------------------------------------------------------
		public void CalcPresent() {
			// Only the total grows; the session coin stream keeps its value.
			_StreamTotalCoin.Value += GetPresentCoin;

			SaveManager.Instance.Game.Coin = _StreamTotalCoin.Value;
			SaveManager.Instance.Game.PresentInterval = 0;
			SaveManager.Instance.Save();
		}

		//---------------------------------------------------------
		// 得点を加算する
		//---------------------------------------------------------
		public void AddScore(CustomInteger score) {
			// While the new score would still fall below the phase-skip target, the gain is
			// replaced by the smaller of the remaining gap and the target divided by the
			// correction number. This holds even when the original gain was larger. With a target
			// of 1000, a correction of 10 and a score of 0, a gain of 5 or of 200 both add 100. At
			// 950, a gain of 5 adds 50, landing exactly on 1000. Once the score reaches the
			// target, gains apply unchanged.
			if (_StreamScore.Value + score < _PhaseSkipScore) {
				score = CustomInteger.Min(_PhaseSkipScore - _StreamScore.Value, _PhaseSkipScore / _Asset.PhaseSkipScoreCorrectionNum);
			}
			_StreamScore.Value += score;
		}

		//---------------------------------------------------------
		// ステージクリアに関する処理
		//---------------------------------------------------------
		private void StageClear() {
			if (_AssetLevelDesign == null) {
				return;
			}

			var save = SaveManager.Instance.Game;
			// The round label is 1-based, and both values are read before the index changes so the
			// analytics label names the stage just cleared.
			var oldRound = save.ProgressRound + 1;
			var oldStage = save.ProgressStageNo;
			save.ProgressStageIndex++;

			// Wraps to the next round past the last level design entry. With 5 entries, index 4
			// becomes 5, so the round goes up by one and the index returns to 0.
			if (save.ProgressStageIndex >= _AssetLevelDesign.LevelDesign.Count) {
				save.ProgressRound++;
				save.ProgressStageIndex = 0;
			}

			save.ProgressPhaseIndex = 0;
			save.ScenarioFlag.EventNo = save.ProgressStageNo;

			SaveManager.Instance.Save();

			// アナリティクス
			try {
				Analytics.SendEvent("Game",
					"StageClear",
					string.Format("R{0}_Stage{1}", oldRound, oldStage));

				// Max throws on an empty sequence when no saved weapon matches an equipped number;
				// the catch below then drops only the ClearLv event, because progress was saved
				// above.
				ulong lv = save.WeaponList.Where(x => save.EquipWeaponNo.Any(y => x.No == y)).Max(x => x.Lv);
				Analytics.SendEvent("ClearLv",
								string.Format("R{0}_Stage{1}", oldRound, oldStage),
								(long)lv);
			}
			catch {

			}
		}

		//---------------------------------------------------------
		// ボスの耐久力を適用する
		//---------------------------------------------------------
		public bool SetBossVitalityRate(int id, float rate, bool update = true) {
			// When update is true, the rate for this id is inserted or replaced. When it is false,
			// the entry is removed; an unknown id gives Remove a null and leaves the list
			// unchanged.
			if (update) {
				if (_BossId.Any(x => x.Param0 == id)) {
					_BossId.Where(x => x.Param0 == id).First().Param1 = rate;
				}else {
					_BossId.Add(new Utility.Param2<int, float>(id, rate));
				}
			}else {
				_BossId.Remove(_BossId.Where(x => x.Param0 == id).FirstOrDefault());
			}
			// The stream is updated only while bosses remain, so after the last removal it keeps
			// the previous sum. For example, rates 0.5 and 0.3 publish 0.8. The return value is
			// true once no boss entries remain.
			if (_BossId.Count > 0) {
				var total = _BossId.Sum(x => x.Param1);
				_StreamBossVitality.Value = total;
			}


			return _BossId.Count <= 0;
		}

		//---------------------------------------------------------
		// 装備している武器を保存する
		//---------------------------------------------------------
		public void SaveWeaponData() {
			var save = SaveManager.Instance.Game;
			// Sorting by slot makes each saved list position equal its slot, which is the layout
			// Awake reads back through IndexOf.
			_EquipData.Sort((a, b) => a.Slot - b.Slot);
			save.EquipWeaponNo.Clear();
			_EquipData.ForEach(x => {
				save.EquipWeaponNo.Add(x.WeaponParameter.Weapon.No);
			});
			save.Coin = _StreamTotalCoin.Value;

			SaveManager.Instance.Save();
		}

		//---------------------------------------------------------
		// デバッグを設定
		//---------------------------------------------------------
		private void SetDevelopment() {
		}

		//---------------------------------------------------------
		// 装備パラメータを適用する
		//---------------------------------------------------------
		public bool ApplyEquip(int slot, int weaponNo) {
			// If the weapon is already equipped in a different slot, the two entries swap slots.
			// For example, with weapon 3 in slot 0 and weapon 5 in slot 1, ApplyEquip(1, 3) leaves
			// weapon 5 in slot 0 and weapon 3 in slot 1. The call returns false when the target
			// slot has no entry.
			if (_EquipData.Any(data => data.WeaponParameter.Weapon.No == weaponNo && data.Slot != slot)) {
				var source = _EquipData.Where(data => data.WeaponParameter.Weapon.No == weaponNo).FirstOrDefault();
				var destination = _EquipData.Where(data => data.Slot == slot).FirstOrDefault();

				if (source == null || destination == null) {
					return false;
				}

				var temp = source.Slot;
				source.Slot = slot;
				destination.Slot = temp;

				_StreamEquip.OnNext(source);
				_StreamEquip.OnNext(destination);

			}else {
				// This path equips into the slot or refreshes the weapon's own slot after a level
				// change. A weapon number missing from the save removes the slot's entry, so every
				// entry kept in the list has a WeaponParameter, which the lookups above rely on.
				var weapon = SaveManager.Instance.GetWeaponData(weaponNo);
				var data = _EquipData.Where(e => e.Slot == slot).FirstOrDefault();
				if (data == null) {
					data = new EquipData();
					data.Slot = slot;
					_EquipData.Add(data);
				}

				if (weapon != null) {
					data.WeaponParameter = WeaponManager.GetWeaponData(weapon.No, weapon.Lv);
				}else {
					_EquipData.Remove(data);
					data.WeaponParameter = null;
				}

				// The entry is published even after removal, with a null WeaponParameter, so
				// subscribers can clear the slot.
				_StreamEquip.OnNext(data);
			}

			return true;
		}

		//---------------------------------------------------------
		// 武器パラメータを適用する
		//---------------------------------------------------------
		public void ApplyWeaponList(int weaponNo = -1) {
			// A negative number rebuilds the whole list from the save and skips weapons
			// WeaponManager returns null for. Any other number replaces only that weapon's entry
			// in place and keeps its position; a number not in the list changes nothing.
			if (weaponNo < 0) {
				_WeaponList.Clear();
				SaveManager.Instance.Game.WeaponList.ToList().ForEach(weapon => {
					WeaponParameter data = WeaponManager.GetWeaponData(weapon.No, weapon.Lv);
					if (data != null) {
						_WeaponList.Add(data);
					}
				});

			}else {
				int idx = _WeaponList.IndexOf(_WeaponList.Where(weapon => weapon.Weapon.No == weaponNo).FirstOrDefault());
				if (idx >= 0 && idx < _WeaponList.Count) {
					var save = SaveManager.Instance.GetWeaponData(weaponNo);
					_WeaponList[idx] = WeaponManager.GetWeaponData(save.No, save.Lv);
				}
			}

			// The same list object is emitted every time, so subscribers see later in-place
			// changes to it.
			_StreamWeaponList.OnNext(_WeaponList);
		}

		//---------------------------------------------------------
		// 武器を補強する
		//---------------------------------------------------------
		public bool EnhancementWeapon(WeaponParameter weapon, ulong addLv, CustomInteger cost) {
			// Checks run in order: enough coins, a positive level gain, a saved weapon, then no
			// overflow. The overflow check rejects when Lv + addLv would reach ulong.MaxValue;
			// with addLv 1, any level from MaxValue - 1 upward fails.
			if (_StreamTotalCoin.Value < cost) {
				return false;
			}
			if (addLv <= 0) {
				return false;
			}

			var save = SaveManager.Instance.GetWeaponData(weapon.Weapon.No);
			if(save == null) {
				return false;
			}
			if(save.Lv >= ulong.MaxValue - addLv) {
				return false;
			}

			// Neither the level nor the coin change is written to disk here.
			save.Lv += addLv;
			_StreamTotalCoin.Value = CustomInteger.Max(0, _StreamTotalCoin.Value - cost);

			// Refreshes the weapon list entry first, then re-applies the weapon's equip slot so
			// both streams carry the new level.
			ApplyWeaponList(save.No);

			EquipData data = _EquipData.Where(e => e.WeaponParameter.Weapon.No == save.No).FirstOrDefault();
			if (data != null) {
				ApplyEquip(data.Slot, data.WeaponParameter.Weapon.No);
			}

			return true;
		}

		//---------------------------------------------------------
		// 武器Lvを更新する
		//---------------------------------------------------------
		public void UpdateWeaponLv(WeaponParameter weapon, ulong lv) {
			var save = SaveManager.Instance.GetWeaponData(weapon.Weapon.No);
			if (save == null) {
				return;
			}

			// Sets the level directly, with no cost and no range check, then refreshes the list
			// and equipment the same way EnhancementWeapon does.
			save.Lv = lv;
			ApplyWeaponList(save.No);

			EquipData data = _EquipData.Where(e => e.WeaponParameter.Weapon.No == save.No).FirstOrDefault();
			if (data != null) {
				ApplyEquip(data.Slot, data.WeaponParameter.Weapon.No);
			}
		}

		//---------------------------------------------------------
		// サウンドを設定する
		//---------------------------------------------------------
		private void SetSound() {
			var save = SaveManager.Instance;
			var sound = SoundManager.Instance;
			// Closure state shared by the handlers below: phaseData holds the latest phase gauge
			// message, and isPlaying is true from Play until StageClear, GameOver or a tutorial
			// Init.
			PhaseGauge.Data phaseData = null;
			bool isPlaying = false;

			// Without a SoundManager, no sound subscription is made.
			if(sound == null) {
				return;
			}

			var playBgm = new UnityEngine.Events.UnityAction(() => {

				if (isPlaying == false) {
					return;
				}

				// The track comes from where the current phase sits relative to the two boss
				// phases. With boss phases [4, 9]: phase 2 plays FirstHalf, 4 plays Boss1, 6 plays
				// LatterHalf, and 9 or higher plays Boss2. Precondition: phaseData is set and
				// BossPhaseIndex has at least two entries.
				if (phaseData.CurrentPhaseIndex < phaseData.BossPhaseIndex[0]) {
					SoundManager.Instance.PlayBgm(SoundManager.Bgm.FirstHalf, 1f);
				}else if (phaseData.CurrentPhaseIndex == phaseData.BossPhaseIndex[0]) {
					SoundManager.Instance.PlayBgm(SoundManager.Bgm.Boss1, 1f);
				}else if (phaseData.CurrentPhaseIndex < phaseData.BossPhaseIndex[1]) {
					SoundManager.Instance.PlayBgm(SoundManager.Bgm.LatterHalf, 1f);
				}else {
					SoundManager.Instance.PlayBgm(SoundManager.Bgm.Boss2, 1f);
				}
			});

			// チュートリアル
			_StreamStatus.Where(s => s == GameStatus.Init)
				.Where(_ => save.Game.ScenarioFlag.EventNo == 0)
				.Subscribe(_ => {
					sound.StopBgm(SoundManager.Bgm.None, 1f);
					isPlaying = false;
				});

			// ステージクリア
			_StreamEvent.Where(x => x == GameEvent.StageClear)
				.Subscribe(_ => {
					sound.StopBgm(SoundManager.Bgm.None, 1f);
					isPlaying = false;
				});

			// ゲームオーバー
			_StreamStatus.Where(s => s == GameStatus.GameOver)
				.Where(_ => isPlaying)
				.Subscribe(_ => {
					// Switches to menu music only if gameplay music was playing, passing 4f where
					// the other calls pass 1f.
					sound.PlayBgm(SoundManager.Bgm.Menu, 4f);
					isPlaying = false;
				});

			// プレイ開始
			_StreamStatus.Where(s => s == GameStatus.Play)
				.Subscribe(_ => {
					isPlaying = true;
					playBgm();
				});

			// ステージクリア演出終わった
			_StreamEvent.Where(x => x == GameEvent.StageClearEventFinished)
				.Subscribe(_ => {
					sound.PlayBgm(SoundManager.Bgm.Menu, 1f);
				});

			StreamPhaseGauge.Subscribe(phase => {
				// Every gauge update stores the phase and reselects the track, but music plays
				// only while isPlaying is true.
				phaseData = phase;
				playBgm();
			});
		}
	}
}
