/*
 * Shared helpers: generic holders for two or three values, typed UnityEvent subclasses, and a
 * static Utility class. That class offers random numbers from one shared System.Random, Unix-epoch
 * milliseconds, paths under persistent data, empty analytics hooks, and a blocking country-code
 * lookup by IP.
 */
using System;
using UnityEngine.UI;
using UnityEngine;
using LansaNo.Core;

namespace LansaNo.Utility
{
/* 引数２つのクラス */
public class Param2<T1, T2>
{
	/// <summary>
	/// Values are exposed under zero-based names, so t1 becomes Param0 and t2 becomes Param1.
	/// </summary>
	public Param2(T1 t1, T2 t2)
	{
		Param0 = t1;
		Param1 = t2;
	}

	public T1 Param0 { get; set; }
	public T2 Param1 { get; set; }
}

/* 引数３つのクラス */
public class Param3<T1, T2, T3>
{
	public Param3(T1 t1, T2 t2, T3 t3)
	{
		Param0 = t1;
		Param1 = t2;
		Param2 = t3;
	}

	public T1 Param0 { get; set; }
	public T2 Param1 { get; set; }
	public T3 Param2 { get; set; }
}

/// <summary>
/// イベント用
/// 引数の型指定用
/// </summary>
public class Event<T> : UnityEngine.Events.UnityEvent<T>
{
}

/// <summary>
/// イベント用
/// </summary>
public class Event : UnityEngine.Events.UnityEvent
{
}

public static class Utility
{
	static System.Random _Random = new System.Random();
	/// <summary>
	/// The epoch is built without a DateTimeKind. Subtraction ignores Kind, so it acts as midnight
	/// UTC once the input has been converted to UTC.
	/// </summary>
	static DateTime UNIX_EPOCH = new DateTime(1970,1,1, 0,0,0, 0);
	public const float ClickInterval = 0.1f;

	//-------------------
	// メソッド
	//-------------------
	/// <summary>何もしないメソッド　どこでも使用可能</summary>
	public static void Nothing() { }

	/// <summary>
	/// ランダム値出力
	/// </summary>
	/// <param name="end"></param>
	/// <returns></returns>
	public static int GetRandom(int end)
	{
		// Returns a value from 0 to end - 1; an end of 0 returns 0, and a negative end throws.
		return _Random.Next(end);
	}

	/// <summary>
	/// ランダム値出力
	/// </summary>
	/// <param name="start"></param>
	/// <param name="end"></param>
	/// <returns></returns>
	public static int GetRandom(int start, int end)
	{
		// Start is inclusive and end is exclusive: GetRandom(1, 7) returns 1 through 6.
		return _Random.Next(start, end);
	}

	/// <summary>
	/// 指定時刻のUNIX経過ミリ秒を返す.
	/// </summary>
	/// <returns>経過ミリ秒.</returns>
	public static long UnixMilliseconds(DateTime time)
	{	
		var utcDateTime = time.ToUniversalTime();
		// Local times are converted to UTC first. One second after the epoch in UTC gives 1000,
		// and the cast truncates fractional milliseconds.
		return (long)(utcDateTime - UNIX_EPOCH).TotalMilliseconds;
	}

	/// <summary>
	/// SaveData、SaveTmpDataのパスを取得する
	/// </summary>
	/// <param name="path">ファイル名</param>
	/// <returns>フルパス</returns>
	public static string GetPath(string path)
	{
		// GetPath("save.dat") returns the persistent data path followed by "/save.dat".
		return Application.persistentDataPath + "/" + path;
	}

	/// <summary>
	/// 解析開始処理.
	/// </summary>
	public static void AnalyticsStart()
	{
	}

	/// <summary>
	/// 解析のイベント発行.
	/// </summary>
	public static void AnalyticsEvent(string category, string action, string label = "", long value = 0)
	{
	}

	/// <summary>国コードを返すサーバーのアドレス.</summary>
	public static string IpApiUrl = "http://ip-api.com/json";

	/// <summary>
	/// ユーザーのいる国のコードを取得する.
	/// </summary>
	/// <returns></returns>
	public static string GetUserCountryByIp()
	{
		IpInfo info = new IpInfo();
		try
		{
			string jsonstring;
			// DownloadString blocks the calling thread until the response arrives or fails.
			using (var client = new System.Net.WebClient()) jsonstring = client.DownloadString(IpApiUrl);
			info = JsonUtility.FromJson<IpInfo>(jsonstring);
		}
		catch (Exception)
		{
			// Any failure lands here. countryCode is left unset on the fresh IpInfo, so the method
			// returns null, and callers must handle that.
			info.country = null;
		}

		return info.countryCode;
	}
}
}
