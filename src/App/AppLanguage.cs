/*
 * A shared setting that can be changed at runtime; TextData reads it on every lookup.
 */
using UnityEngine;

namespace LansaNo.App
{
	/// <summary>
	/// アプリの表示言語 (初期値は端末の言語)
	/// </summary>
	public static class AppLanguage
	{
		public static SystemLanguage Language { get; set; } = Application.systemLanguage;
	}
}
