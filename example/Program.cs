// The start: `dotnet run --project example -- <name>` plays one scene or job of the game with a short scripted run.
using System;
using System.Collections.Generic;

public static class Program
{
	/// <summary>The runs by name.</summary>
	public static readonly Dictionary<string, Action> Runs = new Dictionary<string, Action>
	{
		{ "stage", StageRun.Run },
		{ "equip", MenuRuns.Equip },
		{ "enhance", MenuRuns.Enhance },
		{ "gacha", MenuRuns.Gacha },
		{ "purchase", MenuRuns.Purchase },
		{ "ranking", MenuRuns.Ranking },
		{ "review", MenuRuns.Review },
		{ "present", MenuRuns.Present },
		{ "ads", MenuRuns.Ads },
		{ "popups", MenuRuns.Popups },
		{ "tutorial", TutorialScene.Run },
		{ "story", StoryScene.Run },
		{ "samples", SamplesScene.Run },
		{ "touch", OtherRuns.TouchRun },
		{ "notify", OtherRuns.NotifyRun },
		{ "share", OtherRuns.ShareRun },
		{ "helpers", OtherRuns.HelpersRun },
	};

	public static int Main(string[] args)
	{
		if (args.Length == 0 || !Runs.TryGetValue(args[0], out var run))
		{
			Console.WriteLine("usage: dotnet run --project example -- <" + string.Join("|", Runs.Keys) + ">");
			return 1;
		}
		run();
		return 0;
	}
}
