/*
 * Sets or offsets a RectTransform's anchoredPosition, as a whole or per axis, through one shared
 * Vector2 scratch value that is copied on assignment.
 */
using UnityEngine;
namespace LansaNo.Core
{
	/// <summary>
	/// RectTransformの拡張メソッド
	/// </summary>
	public static class RectTransformExtension
	{
		/// <summary>
		/// キャッシュ.
		/// </summary>
		static Vector2 _Cache;

		public static void SetAnchoredPosition(this RectTransform rect, float x, float y)
		{
			_Cache.Set(x, y);
			rect.anchoredPosition = _Cache;
		}

		public static void SetAnchoredPositionX(this RectTransform rect, float x)
		{
			// The untouched axis is read back from the current position, so only x changes.
			_Cache.Set(x, rect.anchoredPosition.y);
			rect.anchoredPosition = _Cache;
		}

		public static void SetAnchoredPositionY(this RectTransform rect, float y)
		{
			_Cache.Set(rect.anchoredPosition.x, y);
			rect.anchoredPosition = _Cache;
		}

		public static void AddAnchoredPosition(this RectTransform rect, float x, float y)
		{
			// Offsets add to the current position: at (10, 20), AddAnchoredPosition(5, -5) gives
			// (15, 15).
			_Cache.Set(rect.anchoredPosition.x + x, rect.anchoredPosition.y + y);
			rect.anchoredPosition = _Cache;
		}

		public static void AddAnchoredPositionX(this RectTransform rect, float x)
		{
			_Cache.Set(rect.anchoredPosition.x + x, rect.anchoredPosition.y);
			rect.anchoredPosition = _Cache;
		}

		public static void AddAnchoredPositionY(this RectTransform rect, float y)
		{
			// The same on y alone: at (10, 20), adding 5 gives (10, 25).
			_Cache.Set(rect.anchoredPosition.x, rect.anchoredPosition.y + y);
			rect.anchoredPosition = _Cache;
		}
	}
}
