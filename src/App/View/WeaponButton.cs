/*
 * Controls the special attack button: it is enabled when the weapon gauge is full and sends
 * SpecialAttack when clicked. isAct blocks repeat clicks until Init or SpecialAttack resets it.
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
	public class WeaponButton : MonoBehaviour
	{
		private void Start()
		{
			var btn = gameObject.GetButton();
			var isAct = false;
			// init disables the button and clears isAct; it runs on Init status and on every
			// SpecialAttack event.
			var init = new System.Action(() =>
				{
					btn.interactable = false;
					isAct = false;
				});
			var game = GameController.Instance;
			game.StreamStatus.Where(s => s == GameStatus.Init)
				.Subscribe(_ => init());
			game.StreamEvent.Where(s => s == GameEvent.SpecialAttack)
				.Subscribe(_ => init());
			
			// A gauge of 1 or more enables the button and anything below disables it; for example,
			// 0.99 keeps it off.
			game.StreamWeaponGauge.Where(v => v >= 1f)
				.Subscribe(_ =>
					{
						btn.interactable = true;
					}).AddTo(gameObject);
			
			game.StreamWeaponGauge.Where(v => v < 1f)
				.Subscribe(_ =>
					{
						btn.interactable = false;
					}).AddTo(gameObject);
			
			var g = gameObject.GetButton();
			if (g == null)
			{
				return;
			}
			
			// Clicks are throttled and ignored while isAct is set, so one charge sends at most one
			// SpecialAttack.
			g.OnClickAsObservable().ThrottleFirst(TimeSpan.FromSeconds(Utility.Utility.ClickInterval))
				.Where(_ => !isAct)
				.Subscribe(_ =>
					{
						isAct = true;
						game.SendEvent(GameEvent.SpecialAttack);
					});
		}
	}
}
