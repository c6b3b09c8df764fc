/*
 * Base for weapon motions: stores the delivered WeaponParameter and calls the subclass Setup from
 * Unity's Start. The parameter therefore has to arrive before Start runs.
 */
using UnityEngine;

namespace LansaNo.App.Action.Weapon
{
	/// <summary>
	/// Weaponのアクションベースクラス
	/// </summary>
	public abstract class WeaponActionBase : LansaNo.Utility.ActionBase, IDeliveryWeaponParameter
	{
		protected WeaponParameter _WeaponParam;

		public void SetDelivaryWeaponParameter(WeaponParameter param)
		{
			_WeaponParam = param;
		}

		private void Start()
		{
			Setup();
		}

		protected abstract void Setup();
	}
}
