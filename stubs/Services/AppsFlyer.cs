// Stand-in for the AppsFlyer attribution SDK (native SDK not available here): logs the events.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class AppsFlyer
{
	public static void trackRichEvent(string eventName, Dictionary<string, string> eventValues)
	{
		Debug.Log("[AppsFlyer] " + eventName + " " + string.Join(", ", eventValues.Select(kv => kv.Key + "=" + kv.Value)));
	}
}
