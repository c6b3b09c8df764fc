/*
 * Reads a JSON text table once, on first access, from a file resolved against the application base
 * directory. It returns Japanese text when AppLanguage is Japanese and English otherwise. Plain
 * texts are looked up by Id, scenario lines by stage, round and Id together, and tutorial lines by
 * number.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using LansaNo.Utility;

namespace LansaNo.App
{
	/// <summary>
	/// テキストデータ (日本語・英語) アセンブリと同じ場所のデータファイルから読む
	/// </summary>
	public static class TextData
	{
		/// <summary>データファイル</summary>
		const string FilePath = "App/Data/TextData.json";

		[Serializable]
		class Text
		{
			public string Id;
			public string Ja;
			public string En;
		}

		/// <summary>複数行のテキスト (シナリオはステージ・周回・Id、チュートリアルは No で引く)</summary>
		[Serializable]
		class Lines
		{
			public int Stage;
			public int Round;
			public string Id;
			public int No;
			public List<string> Ja;
			public List<string> En;
		}

		[Serializable]
		class Table
		{
			public List<Text> Texts;
			public List<Lines> Scenarios;
			public List<Lines> Tutorials;
		}

		static Table _Table;

		static Table Data
		{
			// Loaded lazily and cached. A missing file makes ReadAllText throw from this getter,
			// and since _Table stays null, the next access tries again.
			get { return _Table ?? (_Table = JsonUtility.FromJson<Table>(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, FilePath)))); }
		}

		static bool IsJapanese { get { return AppLanguage.Language == SystemLanguage.Japanese; } }

		/// <summary>シーンの FontAsset のフォント (無ければ null)</summary>
		public static Font Font
		{
			get { return (UnityEngine.Object.FindObjectOfType(typeof(FontAsset)) as FontAsset)?.Data; }
		}

		/// <summary>テキストを取得 (無い Id はそのまま返す)</summary>
		public static string Get(string id)
		{
			var text = Data.Texts.FirstOrDefault(t => t.Id == id);
			// An unknown id comes back unchanged, so missing entries show their key on screen
			// rather than failing.
			return text == null ? id : IsJapanese ? text.Ja : text.En;
		}

		/// <summary>シナリオの行を取得 (無ければ Param0 が null)</summary>
		public static Param2<List<string>, string> GetScenario(int stageNo, int round, string id)
		{
			// All three keys must match; with duplicates, the first entry in the file wins.
			var lines = Data.Scenarios.FirstOrDefault(s => s.Stage == stageNo && s.Round == round && s.Id == id);
			return new Param2<List<string>, string>(GetLines(lines), id);
		}

		/// <summary>チュートリアルの行を取得</summary>
		public static List<string> GetTutorial(int no)
		{
			return GetLines(Data.Tutorials.FirstOrDefault(t => t.No == no));
		}

		/// <summary>言語の行 (呼び出し側が書き換えるのでコピー)</summary>
		static List<string> GetLines(Lines lines)
		{
			return lines == null ? null : (IsJapanese ? lines.Ja : lines.En).ToList();
		}
	}
}
