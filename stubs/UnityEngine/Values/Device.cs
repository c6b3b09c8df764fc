// Stand-in for Unity's SystemLanguage, Handheld, QualitySettings and LayerMask (no device here): plain values; the activity indicator only logs.
namespace UnityEngine
{
	public enum SystemLanguage { Chinese = 6, English = 10, Japanese = 22, ChineseSimplified = 40, ChineseTraditional = 41 }

	public enum AndroidActivityIndicatorStyle { DontShow = -1, Large = 0 }

	public static class Handheld
	{
		public static void SetActivityIndicatorStyle(AndroidActivityIndicatorStyle style) => Debug.Log($"[Handheld] indicator style {style}");
		public static void StartActivityIndicator() => Debug.Log("[Handheld] indicator start");
		public static void StopActivityIndicator() => Debug.Log("[Handheld] indicator stop");
	}

	public static class QualitySettings
	{
		public static int vSyncCount { get; set; } = 1;
	}

	public struct LayerMask
	{
		static readonly string[] _Builtin = { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI" };
		/// <summary>
		/// Only these built-in names resolve in this stub, so a layer named in the project's
		/// settings gives -1, unlike in Unity.
		/// </summary>
		public static int NameToLayer(string layerName) => System.Array.IndexOf(_Builtin, layerName);
	}
}
