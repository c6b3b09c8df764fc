// The scenario scene `ScenarioEvent`, built in code as Unity's scene loader would: ScenarioEvent with its world map, black cover, human
// and death pictures, the map and human markers of each stage, its camera and the typewriter text. `story` plays Eventer's events on the
// main scene from the ScenarioFlag: stage start with a scenario (the cut-scene played, ScenarioFinished), stage clear, result, and the
// next stage's start without a scenario.
using System;
using System.Collections.Generic;
using System.Linq;
using UniRx;
using UnityEngine;
using UnityEngine.SceneManagement;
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
		canvas.alpha = 0f;
		Set(se, "_CanvasGroup", canvas);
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
		go.transform.localPosition = new Vector3(-2f + i * 1.5f, 1f - i, 0f);
		return go;
	}

	/// <summary>Taps (press 2 frames, release 18) until done or sec passed.</summary>
	public static bool TapThrough(Func<bool> done, float sec)
	{
		int n = 0;
		return Until(done, sec, () => Mouse(Vector3.zero, n++ % 20 < 2));
	}


	public static void Run()
	{
		var h = Fresh();
		Register();
		var save = SaveManager.Instance.Game;
		var w = new StageRun.Watch(true);
		var ui = new List<UIEvent>();
		UIManager.Instance.StreamEvent.Subscribe(ui.Add);
		string Flag() => $"ScenarioFlag EventNo {save.ScenarioFlag.EventNo} stage {save.ScenarioFlag.StageNo} round {save.ScenarioFlag.Round} phase {save.ScenarioFlag.PhaseNo}";

		Console.WriteLine($"== stage start with a scenario: {Flag()}");
		Step("WaitTap", Until(() => w.Saw(GameEvent.WaitTap), 10f));
		Console.WriteLine($"   Eventer set ScenarioEvent.EventNo {ScenarioEvent.EventNo}, EventPrefix {ScenarioEvent.EventPrefix}; {Flag()}");
		Console.WriteLine($"   (no line of the game loads the scenario scene: the host loads \"{Name}\" additively for the cut-scene Eventer chose)");
		SceneManager.LoadScene(Name, LoadSceneMode.Additive);
		var shown = "";
		Action text = () =>
		{
			if (Text == null || Text.text == shown) return;
			shown = Text.text;
			Console.WriteLine($"[{Time.time:0.00}s]    text \"{shown}\"");
		};
		Host.Updating += text;
		Step("cut-scene tapped through: ScenarioFinished after the BlackOut", StoryScene.TapThrough(() => w.Saw(GameEvent.ScenarioFinished), 90f));
		Host.Updating -= text;
		SceneManager.UnloadSceneAsync(Name);
		Mouse(Vector3.zero, false);
		Host.Frame();

		Console.WriteLine("== stage clear");
		Click(h.StartButton);
		StageRun.Grab(h);
		Until(() => false, 2f, () => StageRun.Aim(h));
		Console.WriteLine("   (the host sends StageClear, as ActionStageBoss does when the stage boss falls)");
		GameController.Instance.SendEvent(GameEvent.StageClear);
		Step("Eventer's clear sequence: StageClearEventFinished", Until(() => w.Saw(GameEvent.StageClearEventFinished), 10f));
		Console.WriteLine($"   {Flag()}");

		Console.WriteLine("== result: Eventer's retry events");
		Until(() => h.GameOverDecide.interactable, 10f);
		Click(h.GameOverDecide);
		Step($"ui events {string.Join(", ", ui)}", Until(() => ui.Contains(UIEvent.ResultEventEnd), 5f));
		Host.Seconds(3f);
		Click(h.ResultDecide);
		w.Events.Clear();

		Console.WriteLine($"== next stage, no scenario for it: {Flag()}");
		Step("Init", Until(() => w.Status == GameStatus.Init, 5f));
		var at = Time.frameCount;
		var tap = Until(() => w.Saw(GameEvent.WaitTap), 5f);
		Step($"WaitTap {Time.frameCount - at} frames after Init", tap);
		Console.WriteLine($"   {Flag()}");
	}
}
