/*
 * ScriptableObject asset that holds the editable list of WeaponData entries.
 */
using System.Collections.Generic;
using UnityEngine;

namespace LansaNo.App
{
	/// <summary>
	/// 武器リスト
	/// </summary>
	public class DataWeapon : ScriptableObject
	{
		public List<WeaponData> WeaponList;
	}
}
