/*
 * Decides from game streams whether to ask for an app review after the result screen, then runs a
 * chain of popups. Start records progress at Init and keeps the latest phase gauge that has at
 * least two boss phases. Three rules can set the shared isReview flag: a stage clear, a play count
 * reached at game over, or a middle boss passed at game over. When the UI reports ResultEventEnd
 * with the flag set, the flag is cleared and ShowReview runs. ShowReview returns at once if the
 * config already records a review; otherwise the answer to a first question picks a follow-up
 * popup, which opens when the first popup closes.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using LansaNo.Core;
using LansaNo.Core.UI;
using LansaNo.Utility;
using UnityEngine.Purchasing;
using UniRx;

namespace LansaNo.App.View
{
	public class Review : ActionBase
	{
		[SerializeField]
		private DataSystem _DataSystem = null;
		
		private void Start()
		{
			// The save object is captured once, but its fields are read each time an event fires,
			// so the rules see current values.
			var save = SaveManager.Instance.Game;
			
			bool isReview = false;
			
			// These hold progress as it was at Init, so later rules can compare it with progress
			// after this play.
			var round = 0;
			var stageNo = 0;
			var prevPhaseNo = 0;
			PhaseGauge.Data phase = null;
			
			GameController.Instance.StreamStatus.Where(x => x == GameStatus.Init)
				.Subscribe(x =>
					{
						round = save.ProgressRound;
						stageNo = save.ProgressStageNo;
						prevPhaseNo = save.ProgressPhaseNo;
					});
			
			GameController.Instance.StreamPhaseGauge.Where(x => x.BossPhaseIndex.Count >= 2)
				.Subscribe(x =>
					{
						phase = x;
					});
			
			// 1周目で指定ステージをクリアしたときにレビュー画面が出る
			GameController.Instance.StreamEvent.Where(x => x == GameEvent.StageClear)
				.Where(_ => round == 0)
				.Where(_ => _DataSystem.ReviewStageNo.Any(xx => xx == stageNo))
				.Subscribe(x =>
					{
						isReview = true;
					});
			
			// ゲームオーバー後、プレイ回数が指定した値と一致した場合にレビュー画面が出る
			GameController.Instance.StreamStatus.Where(x => x == GameStatus.GameOver)
				.DelayFrame(1)
				.Select(_ => save.PlayCount)
				.Where(x => _DataSystem.ReviewPlayCount.Any(xx => xx == x))
				.Subscribe(x =>
					{
						isReview = true;
					});
			
			// ゲームオーバー後、今回のプレイで初めて中ボスを越えた場合にレビュー画面が出る
			GameController.Instance.StreamStatus.Where(x => x == GameStatus.GameOver)
				.Where(_ => _DataSystem.ReviewMiddleBoss.Any(xx => xx == stageNo))
				.Where(_ => round == 0)
				.Where(_ => phase.BossPhaseIndex.Count >= 1)
				.Select(_ => phase.BossPhaseIndex[0] + 2)
				.Do(boss1next =>
					{
						// boss1next is the first boss phase index plus two. For example, index 3
						// gives 5, and the next filter passes only if prevPhaseNo was below 5 and
						// save.ProgressPhaseNo is now 5 or more, so only the play that first
						// reached it counts.
						Debug.Log($"{boss1next}, {prevPhaseNo}, {save.ProgressPhaseNo}");
					})
				.Where(boss1next => prevPhaseNo < boss1next && !(save.ProgressPhaseNo < boss1next))
				.Subscribe(_ =>
					{
						isReview = true;
					});
			
			// The flag is cleared before ShowReview, so later result screens show nothing until a
			// rule sets it again.
			UIManager.Instance.StreamEvent.Where(x => x == UIEvent.ResultEventEnd)
				.Where(_ => isReview)
				.Subscribe(_ =>
					{
						isReview = false;
						ShowReview();
					});
		}
		
		private void ShowReview()
		{
			if (SaveManager.Instance.Config.IsReview)
			{
				return;
			}
			
			// act holds the follow-up to run when the first popup closes; it starts as
			// Utility.Utility.Nothing until Decide or Cancel replaces it.
			UnityEngine.Events.UnityAction act = Utility.Utility.Nothing;
			var param = new CommonPopup.PopupParam()
			{
				Type = CommonPopup.PopupType.Double,
				TextId = "Text_Review1"
			};
			UIManager.Instance.Show("CommonPopup", new PopupParam()
			{ ArgmentObject = param })
			.SetDecide(() =>
				{
					// Decide and Cancel only store the follow-up; SetClose runs it.
					act = () =>
						{
							NextFrameAction(() =>
							{
								// The same param object is changed and shown again for the second
								// popup.
								param.Type = CommonPopup.PopupType.Double;
								param.TextId = "Text_Review2";
								var popup = UIManager.Instance.Show("CommonPopup", new PopupParam()
								{ ArgmentObject = param });
								popup.SetDecide(() =>
									{
										Plugins.ShowReviewPage("YOUR_APP_STORE_ID");
										// Setting IsReview here makes every later ShowReview call
										// return at once.
										SaveManager.Instance.Config.IsReview = true;
										Analytics.SendEvent("Review", "PositiveDecide");
									})
								.SetCancel(() =>
									{
										Analytics.SendEvent("Review", "PositiveNo");
									});
							});
						};
				})
			.SetCancel(() =>
				{
					act = () =>
					{
						NextFrameAction(() =>
						{
							param.Type = CommonPopup.PopupType.Single;
							param.TextId = "Text_Review3";
							UIManager.Instance.Show("CommonPopup", new PopupParam()
							{ ArgmentObject = param });
						});
					};
					Analytics.SendEvent("Review", "Negative");
				})
			.SetClose(() =>
				{
					act?.Invoke();
				});
		}
	}
}
