/*
 * Shows a bonus-coin button on the result screen that trades watching a video ad for extra coins.
 * The button appears only after a Result UI event, and only while game.IsPresent is true and the
 * last ad-load notification reported true. A click opens a two-button confirmation popup showing
 * the bonus amount. Confirming plays the video, and its callback hides the button, calls
 * CalcPresent and sends UIEvent.Present. All state lives in locals captured by the Start closures.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using LansaNo.Core;
using LansaNo.Core.UI;
using LansaNo.Ad;
using LansaNo.Utility;

namespace LansaNo.App.View
{
	public class Present : MonoBehaviour
	{
		/// <summary>
		/// The button slides in from 500 units right of its layout x over 0.7 s, starting 0.5 s
		/// after it appears.
		/// </summary>
		const float AnimOffset = 500f;
		const float AnimSec = 0.7f;
		const float AnimDelay = 0.5f;
		[SerializeField]
		DataGame _DataGame = null;
		[SerializeField]
		GameObject _Present = null;
		[SerializeField]
		Text _Text = null;

		void Start()
		{
			var game = Singleton<GameController>.Instance;
			var canvas = _Present.GetComponent<CanvasGroup>();
			var btn = _Present.GetButton();
			var rect = _Present.GetRectTransform();
			// Captured once, so every slide-in ends at the same x even if an earlier tween was cut
			// short.
			var defaultPos = rect.anchoredPosition.x;
			// Written by the ad-load stream and read by the Result filter below; both closures
			// share this local.
			var isVideoLoaded = false;
			_Present.GetComponent<Button>()
				?.OnClickAsObservable()
				?.ThrottleFirst(TimeSpan.FromSeconds(Utility.Utility.ClickInterval))
				?.Subscribe(_ =>
				{
					UIManager.Instance.Show("CommonPopup", new PopupParam()
					{
						ArgmentObject = new CommonPopup.PopupParam()
						{
							Type = CommonPopup.PopupType.Double,
							Text = string.Format(TextData.Get("Text_Video_Text"), game.GetPresentCoin.ToUnit())
						}
					}).SetDecide(() =>
					{
						// Hiding and disabling the button before CalcPresent keeps it from being
						// pressed again until the next qualifying Result event.
						AdVideoIronSource.Show(() => {
							canvas.alpha = 0f;
							btn.interactable = false;
							game.CalcPresent();
							UIManager.Instance.SendEvent(UIEvent.Present);
						});
					});
					SoundManager.Instance.PlaySe(SoundManager.Se.Decide);
				});
			game.StreamStatus
				.Where(s => s == GameStatus.Init)
				.Subscribe(_ => {
					canvas.alpha = 0f;
					btn.interactable = false;
				});
			AdVideoIronSource.StreamLoad
				.Subscribe(b => {
					isVideoLoaded = b;
				});
			UIManager.Instance.StreamEvent
				.Where(x => x == UIEvent.Result)
				.Where(_ => game.IsPresent)
				.Where(_ => isVideoLoaded)
				.Subscribe(_ => {
					canvas.alpha = 1f;
					btn.interactable = true;
					// Example: with defaultPos 0 the button jumps to x 500, then eases back to 0
					// with a slight overshoot.
					rect.SetAnchoredPositionX(defaultPos + AnimOffset);
					LeanTween.moveX(rect, defaultPos, AnimSec)
						.setDelay(AnimDelay)
						.setEaseOutBack();
				});
			canvas.alpha = 0f;
			btn.interactable = false;
			// The ratio is prefixed with "x", so 3 shows as "x3".
			_Text.text = string.Format("x{0}", _DataGame.PresentCoinRatio);
		}
	}
}
