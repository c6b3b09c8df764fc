/*
 * Records the device's screen size in Awake as the default size that layout code divides into the
 * fixed 1080x1920 reference. It also turns vsync off, because Unity ignores targetFrameRate while
 * vsync is on, and sets the 30 fps target.
 */
using UnityEngine;

namespace LansaNo.Utility
{
/// <summary>
/// 解像度調整クラス.
/// </summary>
public class Resolution : MonoBehaviour
{
	//===========================
	// 定数
	//===========================

	const int FrateRate = 30;
	/// <summary>
	/// These initializers read Screen when the class is first used; Awake then overwrites them with
	/// the size at scene start.
	/// </summary>
	public static int DefaultWidth { get; set; } = Screen.width;
	public static int DefaultHeight { get; set; } = Screen.height;
	public const float ScreenW = 1080f;
	public const float ScreenH = 1920f;

	//===========================
	// メソッド
	//===========================

    void Awake()
    {
		DefaultWidth = Screen.width;
		DefaultHeight = Screen.height;
		
		// 垂直同期
        QualitySettings.vSyncCount = 0;

		// FPS
		Application.targetFrameRate = FrateRate;
    }
}
}
