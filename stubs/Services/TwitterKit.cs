// Stand-in for Twitter Kit for Unity (TwitterKit.Unity; sign-in and posting service not available here): logs, signs in and posts successfully.
using System;
using UnityEngine;

namespace TwitterKit.Unity
{
	public class TwitterSession { }

	public class ApiError
	{
		public string message;
	}

	public static class Twitter
	{
		static int _TweetCount;

		public static TwitterSession Session { get; private set; }

		static Twitter() { Host.Resetting += () => Session = null; }

		public static void Init() => Debug.Log("[Twitter] init");

		public static void LogIn(Action<TwitterSession> success, Action<ApiError> failure)
		{
			Session = new TwitterSession();
			Debug.Log("[Twitter] logged in");
			success(Session);
		}

		public static void Compose(TwitterSession session, string imageUri, string text, string[] hashtags, Action<string> success, Action<ApiError> failure, Action cancel)
		{
			Debug.Log("[Twitter] tweet \"" + text + "\"" + (imageUri != null ? " image " + imageUri : ""));
			success((++_TweetCount).ToString());
		}
	}
}
