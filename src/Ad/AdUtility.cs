using UnityEngine;
using LansaNo.Core;

namespace LansaNo.Ad
{
	/// <summary>
	/// 広告に合わせた画面サイズの計算.
	/// </summary>
	public static class AdUtility
	{
		/// <summary>
		/// 基準の縦横比 (1920 / 1080).
		/// </summary>
		private const float DefaultAspect = LansaNo.Utility.Resolution.ScreenH / LansaNo.Utility.Resolution.ScreenW;

		/// <summary>
		/// Height over width: 1920 by 1080 gives about 1.78, and 2436 by 1125 gives about 2.17.
		/// </summary>
		private static float Aspect { get { return (float)Screen.height / Screen.width; } }

		/// <summary>
		/// 縦長の端末 (iPhoneX など) か.
		/// </summary>
		public static bool IsVerticallyLong()
		{
			return Aspect > 1.9f;
		}

		/// <summary>
		/// 3:2 の端末 (iPhone4) か.
		/// </summary>
		public static bool IsIphone4()
		{
			// A 960 by 640 screen gives 1.5.
			return Aspect < 1.6f;
		}

		/// <summary>
		/// 縦長の端末で横幅に収めるための縮小率.
		/// </summary>
		public static float ScalingAspect()
		{
			// This is below 1 on taller screens. At 2.17 it gives about 0.82.
			return DefaultAspect / Aspect;
		}

		/// <summary>
		/// 縦長の端末でカメラの表示範囲を広げる倍率.
		/// </summary>
		public static float ScalingAspect2()
		{
			// The result is clamped to at least 1, so shorter screens never shrink the view.
			return Mathf.Max(Aspect / DefaultAspect, 1f);
		}

		/// <summary>
		/// 基準解像度の横幅を画面のピクセルにする.
		/// </summary>
		public static int ScalingWidth(int width)
		{
			// The cast truncates toward zero.
			return (int)(width * Screen.width / LansaNo.Utility.Resolution.ScreenW);
		}

		/// <summary>
		/// 基準解像度の高さを画面のピクセルにする.
		/// </summary>
		public static int ScalingHeight(int height)
		{
			return (int)(height * Screen.height / LansaNo.Utility.Resolution.ScreenH);
		}

		public static float GetDensity()
		{
			return Plugins.GetDensity();
		}

		public static int GetNativeWidth()
		{
			return Screen.width;
		}

		public static int GetNativeHeight()
		{
			return Screen.height;
		}
	}
}
