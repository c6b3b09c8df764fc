/*
 * Checks lookups in the shipped text data: text follows AppLanguage, an unknown key is returned
 * unchanged, scenario lines are keyed by stage, round and id, and tutorial lines come back as
 * copies.
 */
using LansaNo.App;
using UnityEngine;
using Xunit;

namespace Tests
{
	/// テキストデータ (src/App/Data/TextData.json)
	public class TextDataTests
	{
		[Fact]
		public void TextFollowsTheLanguage()
		{
			AppLanguage.Language = SystemLanguage.Japanese;
			Assert.Equal("ガチャ", TextData.Get("Text_Gacha"));
			AppLanguage.Language = SystemLanguage.English;
			Assert.Equal("GACHA", TextData.Get("Text_Gacha"));
			Assert.Equal("Text_Unknown", TextData.Get("Text_Unknown"));
		}

		[Fact]
		public void ScenarioLinesByStageRoundAndId()
		{
			AppLanguage.Language = SystemLanguage.English;
			Assert.Equal(2, TextData.GetScenario(1, 1, "Scenario1_Map").Param0.Count);
			// A missing id, or a stage the id does not belong to, gives a null Param0 rather than
			// an exception.
			Assert.Null(TextData.GetScenario(1, 1, "Scenario9_Map").Param0);
			Assert.Null(TextData.GetScenario(2, 1, "Scenario1_Map").Param0);
		}

		[Fact]
		public void TutorialLinesAreCopies()
		{
			AppLanguage.Language = SystemLanguage.Japanese;
			var lines = TextData.GetTutorial(1);
			// Changing the returned list must not change the stored line, which still holds its
			// format placeholder on the next call.
			lines[1] = string.Format(lines[1], 500);
			Assert.Contains("500", lines[1]);
			Assert.Contains("{0}", TextData.GetTutorial(1)[1]);
		}
	}
}
