/*
 * Serializable per-shell settings and the ScriptableObject list that holds them. Each ShellData
 * gives a shell its type, lifetime, hit interval, speed and refraction values.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace LansaNo.App
{
	/// <summary>
	/// 弾のデータ
	/// </summary>
	[Serializable]
	public class ShellData
	{
		public int No;
		public ShellType Type;
		/// <summary>消えるまでの秒数 (0 以下は消えない)</summary>
		public float Life;
		/// <summary>レーザー等が再びヒットするまでの秒数</summary>
		public float IntervalHit;
		public float Speed;
		/// <summary>屈折するまでの秒数</summary>
		public float RefractionSec;
		/// <summary>屈折して戻る先の高さ</summary>
		public float CrossDistance;
	}

	/// <summary>
	/// 弾リスト
	/// </summary>
	public class DataShell : ScriptableObject
	{
		public List<ShellData> ShellList;
	}
}
