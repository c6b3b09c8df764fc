/*
 * Static bridge to a native Android plugin class. Most methods forward their arguments, by method
 * name, to a static Java method through Call. GetDensity is worked out on the Unity side instead.
 */
using UnityEngine;

namespace LansaNo.Core
{
	/// <summary>
	/// ネイティブプラグインの呼び出し
	/// </summary>
	public static class Plugins
	{
		/// <summary>ネイティブ側のクラス</summary>
		const string ClassName = "com.lansano.plugin.Plugins";

		static void Call(string method, params object[] args)
		{
			// A new AndroidJavaClass is created and disposed for each call, so no Java reference
			// is kept between calls.
			using (var plugin = new AndroidJavaClass(ClassName))
			{
				plugin.CallStatic(method, args);
			}
		}

		/// <summary>ストアのレビューページを開く</summary>
		public static void ShowReviewPage(string appId)
		{
			Call("showReviewPage", appId);
		}

		/// <summary>アラートを出す (押したボタンは objectName の callback に "0":決定 "1":キャンセル で返る)</summary>
		public static void ShowAlert(string title, string message, string cancel, string decide, string objectName, string callback)
		{
			// The button result comes back asynchronously as a message to the named object, not as
			// a return value.
			Call("showAlert", title, message, cancel, decide, objectName, callback);
		}

		/// <summary>画面密度 (160dpi を 1 とする)</summary>
		public static float GetDensity()
		{
			// For example, 480 dpi gives 3. Unity reports 0 dpi when the density is unknown, which
			// makes this 0.
			return Screen.dpi / 160f;
		}

		/// <summary>画像を写真に保存する</summary>
		public static void SaveImage(string path)
		{
			Call("saveImage", path);
		}

		/// <summary>ローカル通知を登録する</summary>
		public static void SendLocalNotification(int type, int id, string title, string message, int day)
		{
			// All arguments are forwarded unchanged, including the day count and type number, for
			// the native side to interpret.
			Call("sendLocalNotification", type, id, title, message, day);
		}

		/// <summary>ローカル通知を取り消す</summary>
		public static void CancelLocalNotification(int id)
		{
			Call("cancelLocalNotification", id);
		}
	}
}
