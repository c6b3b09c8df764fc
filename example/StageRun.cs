// `stage`: two scripted plays of the main scene. Run 1: title, tap, a stage with the player dragged and firing, a special attack, the
// player hit, game over, result, retry. Run 2 (weapon raised to Lv 20 in between): on to the stage boss, stage clear, progress saved.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using LansaNo.App;
using LansaNo.Core;
using static MainScene;

/// <summary>
/// Run starts a fresh main scene, follows it with a printing Watch, and drives it with Grab, Aim
/// and Charge. Each wait is an Until with a time limit, and its result goes to Step.
/// </summary>
public static class StageRun
{
	/// <summary>Follows the game's streams: what happened, and a line of state now and then.</summary>
	public sealed class Watch
	{
		/// <summary>
		/// Each stream handler keeps only the latest value it pushed.
		/// </summary>
		public GameStatus Status;
		/// <summary>
		/// Events holds every game event since the last Clear, so the run clears it before a wait
		/// that must see only new events.
		/// </summary>
		public readonly List<GameEvent> Events = new List<GameEvent>();
		public int Phase;
		public float Gauge;
		public CustomInteger Score, Coin;
		public int Stage;
		/// <summary>
		/// _Next is the next time a state line is due, on a grid of 2, 4, 6 seconds and so on.
		/// </summary>
		const float Every = 2f;
		float _Next;

		public Watch(bool print)
		{
			var game = GameController.Instance;
			game.StreamStatus.Subscribe(s => Status = s);
			game.StreamEvent.Subscribe(e =>
			{
				Events.Add(e);
				if (print) Console.WriteLine($"[{Time.time:0.00}s] event {e}");
			});
			UIManager.Instance.StreamEvent.Subscribe(e => { if (print) Console.WriteLine($"[{Time.time:0.00}s] ui {e}"); });
			game.StreamPhaseGauge.Subscribe(p => Phase = p.CurrentPhaseIndex);
			game.StreamWeaponGauge.Subscribe(g => Gauge = g);
			game.StreamScore.Subscribe(v => Score = v);
			game.StreamStageIndex.Subscribe(v => Stage = v);
			game.StreamCoin.Subscribe(v => Coin = v);
			if (!print) return;
			_Next = Every;
			Action line = () =>
			{
				if (Time.time < _Next) return;
				// _Next grows by one step per printed line, so after a jump from 3.9 to 8.1
				// seconds, lines print on the next three frames (due at 4, 6 and 8).
				_Next += Every;
				Console.WriteLine(State());
			};
			Host.Updating += line;
			// The handler is removed on reset, so a later run doesn't print this watch's lines.
			Host.Resetting += () => Host.Updating -= line;
		}

		public bool Saw(GameEvent e) => Events.Contains(e);

		/// <summary>status, stage/phase, score, coins, enemies alive, gauge, BGM.</summary>
		public string State()
		{
			var game = GameController.Instance;
			var save = SaveManager.Instance.Game;
			var sound = SoundManager.Instance;
			// FindObjectOfType returns null without a player, and reading .transform then throws.
			var p = GameObject.FindObjectOfType<UnitPlayer>().transform.position;
			// The stage, round and phase indexes are zero-based and shown plus one. BGM is shown
			// as the Bgm value at PlayingBgm + 1.
			return $"[{Time.time:0.00}s] state {Status} player ({p.x:0.0},{p.y:0.0}) stage {Stage + 1} round {save.ProgressRound + 1} phase {Phase + 1}"
				+ $" score {Score} coin {Coin} total {game.TotalCoin} crashed {game.CrashedEnemyCount} enemies {Enemies().Count()}"
				+ $" gauge {Gauge:0.00} effects {EffectManager.Instance.GetComponentsInChildren<SpriteRenderer>().Length}"
				+ $" se {sound.GetComponentsInChildren<AudioSource>().Count(a => !a.loop && a.isPlaying)} bgm {(SoundManager.Bgm)(sound.PlayingBgm + 1)}";
		}
	}

	/// <summary>Enemies in play (pooled ones that are active).</summary>
	public static IEnumerable<UnitEnemyBase> Enemies() =>
		GameObject.FindGameObjectWithTag("Pooler/Enemy").GetComponentsInChildren<UnitEnemyBase>().Where(e => e.VitalityMax != null && !e.IsDead && !e.IsDivisionType);

	/// <summary>Enemy shells in play.</summary>
	public static IEnumerable<UnitShellEmBase> Shells() =>
		GameObject.FindGameObjectWithTag("Pooler/ShellEnemy").GetComponentsInChildren<UnitShellEmBase>();

	/// <summary>Scripted drag: keeps the button held and moves the player at the bottom under the lowest enemy above it,
	/// stepping aside from enemies and shells coming close.</summary>
	public static void Aim(MainScene.Handles h)
	{
		var p = h.Player.transform.position;
		// The target is the lowest enemy more than 1.5 units above the player. With the player at
		// y -6 and enemies at -4 and 2, the one at -4 is chosen.
		var target = Enemies().Where(e => e.transform.position.y > p.y + 1.5f).OrderBy(e => e.transform.position.y).FirstOrDefault();
		// With no target, the finger heads for x 0.
		var x = target == null ? 0f : target.transform.position.x;
		// Threats are enemies and shells from 1 below to 3 above the player and within 1.5 units
		// sideways.
		var near = Enemies().Select(e => e.transform.position).Concat(Shells().Select(s => s.transform.position))
			.Where(t => t.y > p.y - 1f && t.y < p.y + 3f && Mathf.Abs(t.x - p.x) < 1.5f).ToList();
		if (near.Count > 0)
		{
			var side = near.Average(t => t.x) > p.x ? -1f : 1f;
			// The dodge goes 3 units away from the threats' mean x, but flips when that passes |x|
			// 5. At x 4 with threats at 3.5, +1 gives 7, so the dodge goes to x 1.
			if (Mathf.Abs(p.x + side * 3f) > 5f) side = -side;
			x = p.x + side * 3f;
		}
		// The finger always heads for y -6, the bottom, with the button held.
		MainScene.Mouse(Toward(p, new Vector3(x, -6f, 0f)), true);
	}

	/// <summary>Scripted drag into the nearest enemy.</summary>
	public static void Charge(MainScene.Handles h)
	{
		var p = h.Player.transform.position;
		// Nearest by squared distance. With no enemies, the finger heads for (0,6).
		var target = Enemies().OrderBy(e => (e.transform.position - p).sqrMagnitude).FirstOrDefault();
		MainScene.Mouse(Toward(p, target == null ? new Vector3(0f, 6f, 0f) : target.transform.position), true);
	}

	/// <summary>A step of the finger (12 units a second) from p to target.</summary>
	static Vector3 Toward(Vector3 p, Vector3 target)
	{
		var d = target - p;
		var step = 12f * Time.deltaTime;
		// At Time.deltaTime 1/60 a step is 0.2 units. The target is returned once within one step,
		// which also avoids dividing by a zero distance.
		return d.magnitude <= step ? target : p + d / d.magnitude * step;
	}

	/// <summary>A tap-and-hold on the player: starts the play after WaitTap and starts the drag.</summary>
	public static void Grab(MainScene.Handles h)
	{
		// A release, then a press at the player, a frame each.
		MainScene.Mouse(h.Player.transform.position, false);
		Host.Frame();
		MainScene.Mouse(h.Player.transform.position, true);
		Host.Frame();
	}

	public static void ClearSave()
	{
		// The directory is made first. File.Delete does not throw for a file that is missing.
		Directory.CreateDirectory(MainScene.SaveDir);
		foreach (var f in new[] { "game.bin", "system.bin" }) File.Delete(Path.Combine(MainScene.SaveDir, f));
	}

	static string Texts(GameObject screen) =>
		string.Join(", ", screen.GetComponentsInChildren<Text>().Select(t => $"{t.name} {t.text}"));

	public static void Run()
	{
		var h = Fresh();
		var w = new Watch(true);
		var game = GameController.Instance;

		Console.WriteLine("== run 1: title, stage, special attack, game over, result, retry");
		Step("title shown, waiting for WaitTap", MainScene.Until(() => w.Saw(GameEvent.WaitTap), 10f));
		MainScene.Click(h.StartButton);
		Host.Frame();
		Step($"Title.StartButton pressed, title active {h.Title.activeSelf}", game.IsTitleOver);
		Grab(h);
		Step("tap on the player", w.Status == GameStatus.Play);
		// Aim steers every frame for up to 90 seconds, until the gauge fills or play ends.
		MainScene.Until(() => w.Gauge >= 1f || w.Status != GameStatus.Play, 90f, () => Aim(h));
		Step("gauge full", w.Gauge >= 1f);
		MainScene.Click(h.WeaponButton);
		MainScene.Until(() => w.Saw(GameEvent.SpecialAttackFinished) || w.Status != GameStatus.Play, 10f, () => Aim(h));
		Step("special attack finished", w.Saw(GameEvent.SpecialAttackFinished));
		Step("player flown into the enemies until hit", MainScene.Until(() => w.Saw(GameEvent.Death), 60f, () => Charge(h)));
		MainScene.Mouse(h.Player.transform.position, false);
		Step("GameOver tally", MainScene.Until(() => h.GameOverDecide.interactable, 10f));
		Console.WriteLine("   " + Texts(h.GameOver.gameObject));
		// The formula is printed as text beside the values read back; it is not computed here.
		Console.WriteLine($"   coins added {w.Coin} = max(score {w.Score} x ScoreToCoinRate {h.Game.ScoreToCoinRate}, 1) + BonusEnemyCoin {game.BonusEnemyCoin}; total {game.TotalCoin}");
		MainScene.Click(h.GameOverDecide);
		Step("Result", MainScene.Until(() => h.Result.IsShow, 5f));
		Host.Seconds(3f);
		Console.WriteLine("   " + Texts(h.Result.gameObject));
		// The weapon is raised here, between the Result screen and Retry, so run 2 plays with Lv
		// 20.
		game.UpdateWeaponLv(WeaponManager.GetWeaponData(TutorialWeapon.FirstWeaponNo, 1), 20);
		Console.WriteLine($"   (the equipped weapon is raised to Lv 20, as the enhance screen would)");
		MainScene.Click(h.ResultDecide);
		// Events are cleared before Retry, so the WaitTap check in run 2 can't match run 1's
		// event.
		w.Events.Clear();
		Step("Retry, Init", MainScene.Until(() => w.Status == GameStatus.Init, 5f));
		Console.WriteLine(w.State());

		Console.WriteLine("== run 2: from the saved phase to the stage boss, stage clear");
		Step("WaitTap", MainScene.Until(() => w.Saw(GameEvent.WaitTap), 10f));
		Grab(h);
		MainScene.Until(() => w.Saw(GameEvent.StageBoss) || w.Status != GameStatus.Play, 120f, () => Aim(h));
		Step("stage boss", w.Saw(GameEvent.StageBoss));
		MainScene.Until(() => w.Saw(GameEvent.StageClear) || w.Status != GameStatus.Play, 60f, () => Aim(h));
		Step("stage clear", w.Saw(GameEvent.StageClear));
		MainScene.Mouse(h.Player.transform.position, false);
		var save = SaveManager.Instance.Game;
		// The round is shown plus one; the stage and phase numbers are shown as saved.
		Console.WriteLine($"   saved progress: stage {save.ProgressStageNo} round {save.ProgressRound + 1} phase {save.ProgressPhaseNo}");
		Step("StageClearEventFinished", MainScene.Until(() => w.Saw(GameEvent.StageClearEventFinished), 10f));
		Step("GameOver tally", MainScene.Until(() => h.GameOverDecide.interactable, 10f));
		Console.WriteLine("   " + Texts(h.GameOver.gameObject));
		MainScene.Click(h.GameOverDecide);
		MainScene.Until(() => h.Result.IsShow, 5f);
		Host.Seconds(3f);
		// This clear, made before ResultDecide, keeps the WaitTap wait below to the next stage's
		// event.
		w.Events.Clear();
		MainScene.Click(h.ResultDecide);
		Step("next stage", MainScene.Until(() => w.Saw(GameEvent.WaitTap), 10f));
		Console.WriteLine(w.State());
	}
}
