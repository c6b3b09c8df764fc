/*
 * Shows the localised stage name for each stage index that GameController emits.
 */
using System;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using LansaNo.Core;
using LansaNo.Core.UI;
using LansaNo.Utility;
using UnityEngine.Purchasing;

namespace LansaNo.App.View
{
	public class StageName : MonoBehaviour
	{
		private void Start()
		{
			var text = gameObject.GetText();
			var stage = GameController.Instance.StreamStageIndex;
			stage.Subscribe(v =>
				{
					// The index is zero-based, so one is added before the id is built.
					text.text = TextData.Get(GetId(v + 1));
				});
		}
		
		public static string GetId(int v)
		{
			// Clamped to 1 through 7. For example, 10 gives Text_StageName7, and 0 or less gives
			// Text_StageName1.
			var no = Mathf.Clamp(v, 1, 7);
			return $"Text_StageName{no}";
		}
	}
}
