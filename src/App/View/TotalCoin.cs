/*
 * Shows GameController's total coin count as text formatted by ToUnit, updating on each emitted
 * value.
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
	public class TotalCoin : MonoBehaviour
	{
		private void Awake()
		{
			var text = gameObject.GetText();
			GameController.Instance.StreamTotalCoin.Subscribe(coin => { text.text = $"{coin.ToUnit()}"; });
		}
	}
}
