// The scenario scene `ScenarioEvent`, built in code as Unity's scene loader would: ScenarioEvent with its world map, black cover, human
// and death pictures, the map and human markers of each stage, its camera and the typewriter text; Eventer loads it. `story` plays
// Eventer's events on the main scene from the ScenarioFlag: stage start with a scenario (the cut-scene loaded, tapped through,
// ScenarioFinished, unloaded, then WaitTap), stage 2 cleared by the ship with its Ending cut-scene, result, and the next stage's start
// without a scenario.
using System;
using System.Collections.Generic;
using System.Linq;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using LansaNo.App;
using LansaNo.App.Scenario;
using static MainScene;

public static class StoryScene
{
	public const string Name = "ScenarioEvent";

	/// <summary>The cut-scene's text (what the typewriter shows).</summary>
	public static Text Text;

	public static void Register() => Host.RegisterScene(Name, BuildScene);

	/// <summary>
	/// One map marker and one human marker are built per stage of the level design, so every stage
	/// index from 0 to stages - 1 has an entry in _PositionMap and _PositionHuman.
	/// </summary>
	static void BuildScene()
	{
		var stages = Data<DataLevelDesign>().LevelDesign.Count;
		var se = Node("ScenarioEvent").AddComponent<ScenarioEvent>();
		var cam = Node("CameraScenario").AddComponent<Camera>();
		Set(se, "_Camera", cam);
		var map = Picture(se, "_WorldMap");
		Set(se, "_Black", Art(Node("Black")));
		var human = Picture(se, "_Human");
		Picture(se, "_Death");
		var canvas = Ui<CanvasGroup>("CanvasText", null);
		// The text canvas starts fully transparent.
		canvas.alpha = 0f;
		Set(se, "_CanvasGroup", canvas);
		// Text is kept in a static field so the watcher in Run can print what the typewriter
		// shows.
		Set(se, "_Text", Text = Ui<Text>("Text", canvas.gameObject));
		Set(se, "_Anim", Text.gameObject.AddComponent<TypefaceAnimator>());
		Set(se, "_TargetMap", Marker("TargetMap", map));
		var image = Art(Node("ImageHuman", human));
		Set(se, "_ImageHuman", image);
		Set(se, "_TargetHuman", Marker("TargetHuman", human));
		Set(se, "_TargetHumanMini", Marker("TargetHumanMini", human));
		Set(se, "_PositionMap", Enumerable.Range(0, stages).Select(i => At(Node("MapStage" + (i + 1), map), i)).ToArray());
		Set(se, "_PositionHuman", Enumerable.Range(0, stages).Select(i => At(Node("HumanStage" + (i + 1), image), i)).ToArray());
		Set(se, "_HumanCenterPos", Enumerable.Range(0, stages).Select(i => new Vector2(0f, 1f)).ToArray());
	}

	/// <summary>A picture of the cut-scene, hidden until ScenarioEvent shows it.</summary>
	static GameObject Picture(ScenarioEvent se, string field)
	{
		// The node name drops the field's leading underscore, so "_WorldMap" makes a node
		// "WorldMap". The field name must not be empty.
		var go = Art(Node(field.Substring(1)));
		go.SetActive(false);
		Set(se, field, go);
		return go;
	}

	/// <summary>A marker whose first child ScenarioEvent turns.</summary>
	static GameObject Marker(string name, GameObject parent)
	{
		var go = Node(name, parent);
		Art(Node("Ring", go));
		return go;
	}

	static GameObject At(GameObject go, int i)
	{
		// Markers step diagonally: i 0 gives (-2, 1), i 1 gives (-0.5, 0), i 2 gives (1, -1).
		go.transform.localPosition = new Vector3(-2f + i * 1.5f, 1f - i, 0f);
		return go;
	}

	/// <summary>Taps (press 2 frames, release 18) until done or sec passed.</summary>
	public static bool TapThrough(Func<bool> done, float sec)
	{
		int n = 0;
		// Each 20-frame cycle presses on frames 0 and 1 and releases on the other 18, so every
		// press follows a release.
		return Until(done, sec, () => Mouse(Vector3.zero, n++ % 20 < 2));
	}


	/// <summary>Whether the cut-scene's scene is loaded (its ScenarioEvent is there).</summary>
	public static bool Loaded => UnityEngine.Object.FindObjectOfType<ScenarioEvent>() != null;

	public static void Run()
	{
		var h = Fresh();
		Register();
		var save = SaveManager.Instance.Game;
		save.ScenarioFlag.EventNo = 1;
		var w = new StageRun.Watch(true);
		var ui = new List<UIEvent>();
		UIManager.Instance.StreamEvent.Subscribe(ui.Add);
		string Flag() => $"ScenarioFlag EventNo {save.ScenarioFlag.EventNo} stage {save.ScenarioFlag.StageNo} round {save.ScenarioFlag.Round} phase {save.ScenarioFlag.PhaseNo}";
		var shown = "";
		Action text = () =>
		{
			// A line is printed only when the text changes, not on every frame.
			if (Text == null || Text.text == shown) return;
			shown = Text.text;
			Console.WriteLine($"[{Time.time:0.00}s]    text \"{shown}\"");
		};
		Host.Updating += text;

		Console.WriteLine($"== stage start with a scenario (a new save's EventNo 1): {Flag()}");
		Step($"Eventer loads the \"{Name}\" scene", Until(() => Loaded, 5f));
		Console.WriteLine($"   ScenarioEvent.EventNo {ScenarioEvent.EventNo}, EventPrefix {ScenarioEvent.EventPrefix}, main camera cullingMask {Camera.main.cullingMask}");
		Step("cut-scene tapped through: ScenarioFinished after the BlackOut", TapThrough(() => w.Saw(GameEvent.ScenarioFinished), 90f));
		// The mouse is released so a press held at the end of the tapping does not carry into the
		// next step.
		Mouse(Vector3.zero, false);
		Step("WaitTap", Until(() => w.Saw(GameEvent.WaitTap), 5f));
		// One more frame runs before Loaded and cullingMask are read.
		Host.Frame();
		Step($"scene unloaded {!Loaded}, cullingMask {Camera.main.cullingMask}; {Flag()}");

		Console.WriteLine("== the Ending: a later save, stage 2 from phase 5 with the weapon at Lv 30; the ship kills the stage boss");
		// Indexes are 0-based here: stage index 1 is stage 2 and phase index 4 is phase 5. The
		// save is written before the reset so the rebuilt scene starts from it.
		save.ProgressStageIndex = 1;
		save.ProgressPhaseIndex = 4;
		save.ScenarioFlag.StageNo = 2;
		save.WeaponList[0].Lv = 30;
		SaveManager.Instance.Save();
		Host.Reset();
		Register();
		h = Build();
		save = SaveManager.Instance.Game;
		w = new StageRun.Watch(true);
		// This subscribes again after the reset. The same ui list keeps the events gathered
		// earlier.
		UIManager.Instance.StreamEvent.Subscribe(ui.Add);
		Step("WaitTap", Until(() => w.Saw(GameEvent.WaitTap), 10f));
		Click(h.StartButton);
		StageRun.Grab(h);
		// The wait also ends when the game leaves Play, so a lost stage fails the next step
		// without running out the full 60 s.
		Until(() => w.Saw(GameEvent.StageClear) || w.Status != GameStatus.Play, 60f, () => StageRun.Aim(h));
		Step("the stage boss falls: StageClear", w.Saw(GameEvent.StageClear));
		Mouse(h.Player.transform.position, false);
		Step($"Eventer's clear sequence loads \"{Name}\"", Until(() => Loaded, 10f));
		Console.WriteLine($"   ScenarioEvent.EventNo {ScenarioEvent.EventNo}, EventPrefix {ScenarioEvent.EventPrefix}");
		Step("Ending tapped through: ScenarioFinished", TapThrough(() => w.Saw(GameEvent.ScenarioFinished), 60f));
		Mouse(Vector3.zero, false);
		Step("StageClearEventFinished", Until(() => w.Saw(GameEvent.StageClearEventFinished), 10f));
		Step($"scene unloaded {!Loaded}; {Flag()}");

		Console.WriteLine("== result: Eventer's retry events");
		Until(() => h.GameOverDecide.interactable, 10f);
		Click(h.GameOverDecide);
		var ended = Until(() => ui.Contains(UIEvent.ResultEventEnd), 5f);
		Step($"ui events {string.Join(", ", ui)}", ended);
		Host.Seconds(3f);
		Click(h.ResultDecide);
		// Events are cleared so the WaitTap seen earlier is not counted for the next stage.
		w.Events.Clear();

		Console.WriteLine($"== next stage, no scenario for it: {Flag()}");
		Step("Init", Until(() => w.Status == GameStatus.Init, 5f));
		// The frame count is kept to report how many frames pass between Init and WaitTap.
		var at = Time.frameCount;
		var tap = Until(() => w.Saw(GameEvent.WaitTap), 5f);
		Step($"WaitTap {Time.frameCount - at} frames after Init, scene loaded {Loaded}", tap);
		Console.WriteLine($"   {Flag()}");
		Host.Updating -= text;
	}
}
