// Stand-in for Unity's immediate-mode GUI (GUI, GUIUtility, GUIStyle, GUIStyleState): nothing is drawn, buttons are never pressed.
namespace UnityEngine
{
	public static class GUI
	{
		public static Color color { get; set; } = Color.white;
		public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;
		public static void Label(Rect position, string text, GUIStyle style) { }
		public static bool Button(Rect position, string text, GUIStyle style) => false;
		public static void DrawTexture(Rect position, Texture2D image) { }
	}

	public static class GUIUtility
	{
		public static void ScaleAroundPivot(Vector2 scale, Vector2 pivotPoint) { }
	}

	public class GUIStyle
	{
		public int fontSize { get; set; }
		public GUIStyleState normal { get; set; } = new GUIStyleState();
	}

	public class GUIStyleState
	{
		public Color textColor { get; set; }
	}
}
