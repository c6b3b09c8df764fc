/*
 * Ranking screen showing the player's rank, score and ID, plus a scrollable list built from a
 * LansaNo.App.Ranking instance. After a game over outside the tutorial, it posts the score and
 * then fetches the resulting rank. If that rank is better than the stored one, it turns on an
 * animation object. OnOpen requests the list with CreateList as the callback, stores the current
 * rank and swaps the ads shown. OnClose sends ReturnResult and swaps the ads back.
 */
using System;
using System.Globalization;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using LansaNo.App.Tutorial;
using LansaNo.Core;
using LansaNo.Core.UI;
using LansaNo.Utility;
using LansaNo.Ad;
using LansaNo.App;

namespace LansaNo.App.View
{
	public class Ranking : UIBase
	{
		protected override string HeaderTextId { get { return "Text_Ranking"; } }

		LansaNo.App.Ranking _Ranking = new LansaNo.App.Ranking();
		[SerializeField]
		Text _TextMyRank = null;
		[SerializeField]
		Text _TextMyScore = null;
		[SerializeField]
		Text _TextMyID = null;
		[SerializeField]
		RectTransform _Content = null;
		[SerializeField]
		GameObject _PrefabItem = null;
		[SerializeField]
		GameObject _BtnAnim = null;

		List<GameObject> _Items = new List<GameObject>();

		void Start()
		{
			_TextMyRank.text = TextData.Get("Text_Ranking_Unit").Replace("{n}", "--");
			_TextMyScore.text = "----";
			_TextMyID.text = "ID：" + SaveManager.Instance.Game.Guid;
			// The ID line is visible only when the IP-based country lookup returns "TW".
			_TextMyID.gameObject.SetActive(Utility.Utility.GetUserCountryByIp() == "TW");

			Debug.Log(RegionInfo.CurrentRegion);
			// Trace: the first game over takes numDelay from 0 to -1, passes and resets it to 5.
			// The next four game overs leave 4, 3, 2 and 1 and are filtered out, and the fifth
			// reaches 0 and passes.
			var numDelay = 0;
			Singleton<GameController>
				.Instance
				.StreamStatus
				.Where(_ => !TutorialManager.IsTutorial)
				.Where(s => s == GameStatus.GameOver)
				.Do(_ => numDelay--)
				// ゲーム終了アニメーションが終わる前にランキングを処理し終えて
				// ランクが上がっちゃうことを防ぐ
				.Where(_ => numDelay <= 0)
				.Do(_ => numDelay = 5)
				.DelayFrame(1)
				.Subscribe(_ => {
					// ランキングの記録が終わるまでランクを更新しない
					int score = SaveManager.Instance.Game.Score.ToRank();
					// FetchRank runs only in PostRanking's success callback, so the fetched rank
					// includes this score; failures go to Utility.Nothing.
					_Ranking.PostRanking(score, () =>
					{
						_Ranking.FetchRank(score, (int rank) =>
						{
							_TextMyRank.text = TextData.Get("Text_Ranking_Unit").Replace("{n}", string.Format("{0}", rank));
							// A smaller number is a better rank; with stored 12 and fetched 8 the
							// animation object is shown.
							if(rank < SaveManager.Instance.Game.Rank)
							{
								_BtnAnim.SetActive(true);
							}
						});
					},
					Utility.Utility.Nothing);
				});
			_BtnAnim.SetActive(false);
		}

		public override void OnOpen()
		{
			base.OnOpen();
			var save = SaveManager.Instance.Game;
			_TextMyScore.text = string.Format("{0}", save.Score.ToUnit());
			_Ranking.FetchRanking(CreateList);
			// The value stored here is the baseline that the game-over rank comparison uses.
			save.Rank = _Ranking.Rank;
			_BtnAnim.SetActive(false);
			PlaySeDecide();
			AdBanner.Show();
			AdRectangle.Hide();
		}

		public override void OnClose()
		{
			base.OnClose();
			UIManager.Instance.SendEvent(UIEvent.ReturnResult);
			AdBanner.Hide();
			AdRectangle.Show();
		}

		void CreateList()
		{
			// 古いリストを削除
			_Items.ForEach(x => DestroyImmediate(x));
			_Items.Clear();
			//　表示用のリストを生成
			string guid = SaveManager.Instance.Game.Guid;
			string unit = TextData.Get("Text_Ranking_Unit");
			_Ranking.RankingList.ForEach(x =>
			{
				var obj = Instantiate(_PrefabItem);
				_Items.Add(obj);
				obj.transform.SetParent(_Content, false);
				var text = obj.FindEx("TextRank").GetText();
				// The position in RankingList plus one gives the rank, so the first entry shows 1.
				text.text = unit.Replace("{n}", string.Format("{0}", _Ranking.RankingList.IndexOf(x) + 1));
				if(guid.Equals(x.Guid))
				{
					text.color = _TextMyRank.color;
				}
				text = obj.FindEx("TextScore").GetText();
				text.text = string.Format("{0}", CustomInteger.FromRank(x.Score).ToUnit(true));
				if(guid.Equals(x.Guid))
				{
					text.color = _TextMyRank.color;
				}
			});
			int num = _Ranking.RankingList.Count;
			float elementHeight = _PrefabItem.GetRectTransform().sizeDelta.y;
			VerticalLayoutGroup vertical = _Content.GetComponent<VerticalLayoutGroup>();
			Vector2 size = _Content.sizeDelta;
			// Example: 10 rows of height 100, spacing 5 and padding 20 top and bottom give 1000 +
			// 45 + 40 = 1085.
			size.y = elementHeight * num + vertical.spacing * (num - 1) + vertical.padding.top + vertical.padding.bottom;
			_Content.sizeDelta = size;
		}
	}
}
