using System.Collections.Generic;
using UnityEngine;

namespace LansaNo.App
{
	/// <summary>
	/// 必殺技 (SpecialType の順)
	/// </summary>
	public class DataWeaponSpecial : ScriptableObject
	{
		/// <summary>
		/// Indexed by the SpecialType value, so the order must follow that enum.
		/// </summary>
		public List<SpecialData> Special;
	}
}
