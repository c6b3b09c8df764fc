/*
 * Extension methods that change one component of a Transform's world position, local scale or
 * local Euler angles and keep the others. Each writes into one shared static Vector3 and assigns
 * it. Because Vector3 is a struct, the assignment copies it, so the cache only serves as scratch
 * space. The methods expect calls from a single thread.
 */
using UnityEngine;
namespace LansaNo.Core
{
	/// <summary>
	/// Transformの拡張メソッド (RectTransformにも使う)
	/// </summary>
	public static class TransformExtension
	{
		/// <summary>
		/// キャッシュ.
		/// </summary>
		static Vector3 _Cache;

		public static void SetPositionX(this Transform t, float x)
		{
			_Cache.Set(x, t.position.y, t.position.z);
			t.position = _Cache;
		}

		public static void SetPositionY(this Transform t, float y)
		{
			_Cache.Set(t.position.x, y, t.position.z);
			t.position = _Cache;
		}

		public static void AddPositionY(this Transform t, float y)
		{
			// Moves relative to the current world position; for example, y = 2 at height 5 gives
			// 7.
			_Cache.Set(t.position.x, t.position.y + y, t.position.z);
			t.position = _Cache;
		}

		public static void SetScale(this Transform t, float x, float y, float z)
		{
			_Cache.Set(x, y, z);
			t.localScale = _Cache;
		}

		public static void SetScaleX(this Transform t, float x)
		{
			_Cache.Set(x, t.localScale.y, t.localScale.z);
			t.localScale = _Cache;
		}

		public static void SetScaleY(this Transform t, float y)
		{
			_Cache.Set(t.localScale.x, y, t.localScale.z);
			t.localScale = _Cache;
		}

		public static void SetScaleZ(this Transform t, float z)
		{
			_Cache.Set(t.localScale.x, t.localScale.y, z);
			t.localScale = _Cache;
		}

		public static void SetLocalEulerAngleZ(this Transform t, float z)
		{
			// The X and Y read back from localEulerAngles, which Unity may return normalized; -90
			// comes back as 270.
			_Cache.Set(t.localEulerAngles.x, t.localEulerAngles.y, z);
			t.localEulerAngles = _Cache;
		}
	}
}
