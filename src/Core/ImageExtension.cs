/*
 * Setters that replace one or more channels of an Image's color and keep the rest, plus sprite
 * access through the GameObject's Image component.
 */
using UnityEngine;
using UnityEngine.UI;


namespace LansaNo.Core
{
	/// <summary>
	/// Image拡張クラス.
	/// </summary>
	public static class ImageExtension
	{
		/// <summary>
		/// キャッシュ.
		/// </summary>
		static Color _Cache;

		/// <summary>
		/// カラーを設定.
		/// </summary>
		public static void SetColor(this Image image, float r, float g, float b)
		{
			// Alpha is carried over from the current color, so only RGB changes. Color is a
			// struct, so the assignment below copies the cache.
			_Cache.r = r; _Cache.g = g; _Cache.b = b; _Cache.a = image.color.a;
			image.color = _Cache;
		}

		/// <summary>
		/// カラーを設定.
		/// </summary>
		public static void SetColor(this Image image, float r, float g, float b, float a)
		{
			_Cache.r = r; _Cache.g = g; _Cache.b = b; _Cache.a = a;
			image.color = _Cache;
		}

		/// <summary>
		/// カラー(R)を設定.
		/// </summary>
		public static void SetColorR(this Image image, float r)
		{
			// Each channel not being set is read back from image.color: SetColorR(1) on (0.2, 0.4,
			// 0.6, 0.5) gives (1, 0.4, 0.6, 0.5).
			_Cache.r = r; _Cache.g = image.color.g; _Cache.b = image.color.b; _Cache.a = image.color.a;
			image.color = _Cache;
		}

		/// <summary>
		/// カラー(G)を設定.
		/// </summary>
		public static void SetColorG(this Image image, float g)
		{
			_Cache.r = image.color.r; _Cache.g = g; _Cache.b = image.color.b; _Cache.a = image.color.a;
			image.color = _Cache;
		}

		/// <summary>
		/// カラー(B)を設定.
		/// </summary>
		public static void SetColorB(this Image image, float b)
		{
			_Cache.r = image.color.r; _Cache.g = image.color.g; _Cache.b = b; _Cache.a = image.color.a;
			image.color = _Cache;
		}

		/// <summary>
		/// カラー(A)を設定.
		/// </summary>
		public static void SetColorA(this Image image, float a)
		{
			_Cache.r = image.color.r; _Cache.g = image.color.g; _Cache.b = image.color.b; _Cache.a = a;
			image.color = _Cache;
		}

		/// <summary>
		/// スプライトを設定.
		/// </summary>
		public static void SetSprite(this GameObject go, Sprite sprite)
		{
			// Needs an Image on go itself; GetImage does not search children.
			go.GetImage().sprite = sprite;
		}

		/// <summary>
		/// スプライトを取得.
		/// </summary>
		public static Sprite GetSprite(this GameObject go)
		{
			return (go.GetImage().sprite);
		}
	}
}
