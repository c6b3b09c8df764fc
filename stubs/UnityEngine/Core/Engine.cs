// Stand-in for Unity's Time, Debug, Input, Touch, Screen, Application and Resources (engine not available here): the clock and the input
// come from Host, the log goes to the console, resources are the assets the host registered.
using System;

namespace UnityEngine
{
	public static class Time
	{
		static double _Time, _Real;
		public static float time => (float)_Time;
		public static float deltaTime { get; private set; }
		public static float unscaledDeltaTime { get; private set; }
		public static float timeScale { get; set; } = 1f;
		public static int frameCount { get; private set; }
		public static float realtimeSinceStartup => (float)_Real;

		internal static void Advance(float delta)
		{
			unscaledDeltaTime = delta;
			deltaTime = delta * timeScale;
			_Time += deltaTime;
			_Real += delta;
			frameCount++;
		}

		internal static void Reset()
		{
			_Time = _Real = 0;
			deltaTime = unscaledDeltaTime = 0f;
			timeScale = 1f;
			frameCount = 0;
		}
	}

	public static class Debug
	{
		public static void Log(object message) => Console.WriteLine(message);
		public static void LogError(object message) => Console.Error.WriteLine(message);
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public Vector2 position;
		public TouchPhase phase;
	}

	public static class Input
	{
		public static Vector3 mousePosition => Host.MousePos;
		public static bool GetMouseButton(int button) => button == 0 && Host.MouseHeld;
		public static bool GetMouseButtonDown(int button) => button == 0 && Host.MouseDown;
		public static bool GetMouseButtonUp(int button) => button == 0 && Host.MouseUp;
		public static Touch[] touches => (Touch[])Host.Touches.Clone();
		public static int touchCount => Host.Touches.Length;
	}

	/// <summary>The screen in pixels; the host may set its size and density.</summary>
	public static class Screen
	{
		public static int width { get; set; } = 1080;
		public static int height { get; set; } = 1920;
		public static float dpi { get; set; } = 480f;
	}

	public static class Application
	{
		public static string persistentDataPath => System.IO.Directory.CreateDirectory(Host.PersistentDataPath).FullName;
		public static string productName => "LansaNo";
		public static int targetFrameRate { get; set; } = -1;
		/// <summary>The device language; the host may set it.</summary>
		public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.Japanese;
	}

	public static class Resources
	{
		public static Object Load(string path) => Host.Assets.TryGetValue(path, out var asset) ? asset : null;
		public static T Load<T>(string path) where T : Object => Load(path) as T;
	}
}
