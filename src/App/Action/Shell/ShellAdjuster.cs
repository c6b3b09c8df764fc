/*
 * Places a bullet at a barrel's offset from the weapon position, scaled by the weapon's Scale.
 * When an AdjusterData entry matches the weapon's orbit name, the barrel's offset from a reference
 * barrel on the same side is scaled by AdjustScale before use; otherwise the raw barrel offset is
 * used.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using LansaNo.Core;

namespace LansaNo.App.Action.Shell
{
	/// <summary>
	/// 弾の位置を調整する
	/// </summary>
	public class ShellAdjuster : MonoBehaviour
	{
		[SerializeField]
		private List<AdjusterData> _AdjusterData;

		/// <summary>
		/// 座標を指定する
		/// </summary>
		/// <param name="weaponPos">Weapon position.</param>
		/// <param name="barrel">Barrel.</param>
		/// <param name="weapon">Weapon.</param>
		public void SetPosition(Vector3 weaponPos, BarrelData barrel, WeaponParameter weapon)
		{
			// The first entry whose OrbitName matches is used.
			var data = _AdjusterData.FirstOrDefault(x => x.OrbitName.Equals(weapon.Weapon.OrbitName));
			if (data != null)
			{
				// Keeps barrels on the same side as this one; a barrel at x 0 passes on either
				// side.
				var min = weapon.Orbit.Barrel.Where(x => x.Offset.x * barrel.Offset.x >= 0f);

				//-------------------------------
				// 中央バレルから逆のバレルを探す
				//
				var reverse = barrel.Offset.x >= 0f ? min.FindMin(x => x.Offset.x) : min.FindMax(x => x.Offset.x);

				// The reference is found with FindMin on x for right-side barrels and FindMax for
				// left-side ones. Example: barrel (3,1), reference (1,0) and AdjustScale (2,1)
				// give pos (4,1) and a final offset of (5,1) times Scale.
				var pos = barrel.Offset - reverse.Offset;
				pos.x *= data.AdjustScale.x;
				pos.y *= data.AdjustScale.y;

				//-------------------------------
				// AdjusterDataのバレルサイズを掛けて座標計算
				//
				transform.position = weaponPos + (Vector3)(reverse.Offset + pos) * weapon.Weapon.Scale;
			}
			else
			{
				//-------------------------------
				// 指定したバレルを掛ける
				//
				transform.position = weaponPos + (Vector3)barrel.Offset * weapon.Weapon.Scale;
			}
		}

		[System.Serializable]
		private class AdjusterData
		{
			public string OrbitName;
			public Vector2 AdjustScale = Vector2.one;
		}
	}
}
