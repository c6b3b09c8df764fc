/*
 * Static helpers for analytics events. Every overload funnels into Send, which logs the event and
 * forwards category, action, label and value to the utility layer. An empty label or a zero value
 * fills whichever field the caller left out.
 */
using UnityEngine;

namespace LansaNo.App
{
	/// <summary>
	/// 解析イベントの送信
	/// </summary>
	public static class Analytics
	{
		public static void SendEvent(string category, string action, string label = "")
		{
			Send(category, action, label, 0);
		}

		public static void SendEvent(string category, string action, long value)
		{
			Send(category, action, "", value);
		}

		public static void StartTutorial()
		{
			SendEvent("Tutorial", "Start");
		}

		public static void EndTutorial()
		{
			SendEvent("Tutorial", "End");
		}

		static void Send(string category, string action, string label, long value)
		{
			Debug.Log($"[Analytics] {category} {action} {label} {value}");
			Utility.Utility.AnalyticsEvent(category, action, label, value);
		}
	}
}
