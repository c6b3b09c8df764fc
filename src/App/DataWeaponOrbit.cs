using System.Collections.Generic;
using UnityEngine;

namespace LansaNo.App
{
	/// <summary>
	/// 武器の軌道 (砲身の配置と動き)
	/// </summary>
	public class DataWeaponOrbit : ScriptableObject
	{
		/// <summary>
		/// Matched to WeaponData.OrbitName by Name, and the first match wins.
		/// </summary>
		public List<OrbitData> Orbit;
	}
}
