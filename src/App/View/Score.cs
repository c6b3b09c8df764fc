/*
 * Shows the latest non-null score from GameController as text formatted by ToUnit, updating on
 * each new value.
 */
using System;
using UnityEngine;
using LansaNo.Core;
using LansaNo.Core.UI;
using LansaNo.Utility;
using UnityEngine.Purchasing;
using UniRx;

namespace LansaNo.App.View
{
	public class Score : MonoBehaviour
	{
		private void Awake()
		{
			var text = gameObject.GetText();
			GameController.Instance.StreamScore.Where(score => score != null)
				.Subscribe(score => { text.text = $"{score.ToUnit()}"; });
		}
	}
}
