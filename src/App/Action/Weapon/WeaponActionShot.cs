/*
 * Fires the weapon's shell from every barrel on a repeating interval once play starts. Setup adds
 * a rotation component chosen by the orbit action type and passes it the same weapon parameters.
 * Shot takes shells from a Pooler that is created on first use. It positions each shell with
 * ShellAdjuster and gives it a ShellParameter. It then activates the shell with a callback that
 * returns it to the pool.
 */
using System.Linq;
using UnityEngine;
using UniRx;
using LansaNo.App.Action.Shell;
using LansaNo.App.View;
using LansaNo.Utility;

namespace LansaNo.App.Action.Weapon
{
	/// <summary>
	/// 射撃周期毎に砲身から弾を撃つ
	/// </summary>
	public class WeaponActionShot : WeaponActionBase, IPreviewWeapon
	{
		private Pooler _Pooler;

		protected override void Setup()
		{
			//-------------------------------
			// 軌道の動き
			//
			WeaponActionBase orbit = null;
			// Types with no case here, such as None, add no component; orbit stays null and the ?.
			// call below is skipped.
			switch (_WeaponParam.Orbit.WeaponAction)
			{
				case WeaponActionType.Rotation: orbit = gameObject.AddComponent<WeaponActionRotation>(); break;
				case WeaponActionType.RotationPingPong: orbit = gameObject.AddComponent<WeaponActionRotationPingPong>(); break;
			}
			orbit?.SetDelivaryWeaponParameter(_WeaponParam);

			//-------------------------------
			// プレイ開始で射撃
			//
			GameController.Instance.StreamStatus.Where(s => s == GameStatus.Play)
				.Subscribe(_ => OnPreview()).AddTo(gameObject);
		}

		public virtual void OnPreview()
		{
			IntervalAction(_WeaponParam.Weapon.IntervalShot, () => Shot(_WeaponParam.Weapon.PrefabShell, _WeaponParam.Shell, _WeaponParam.Damage), true);
		}

		/// <summary>
		/// 砲身毎に1発撃つ
		/// </summary>
		protected void Shot(GameObject prefab, ShellData shell, CustomInteger damage)
		{
			// Built on the first shot under the object tagged Pooler/Shell, with an initial size
			// of one shell per barrel.
			_Pooler = _Pooler ?? new Pooler(prefab, GameObject.FindGameObjectWithTag("Pooler/Shell").transform, _WeaponParam.Orbit.Barrel.Count);

			_WeaponParam.Orbit.Barrel.ForEach(barrel =>
			{
				var go = _Pooler.Get();
				go.GetComponent<ShellAdjuster>().SetPosition(transform.position, barrel, _WeaponParam);

				var param = new ShellParameter
				{
					Damage = damage,
					Direction = transform.rotation * Quaternion.Euler(0f, 0f, barrel.Angle) * Vector3.up,
					Parent = transform,
					Data = shell,
				};
				go.GetComponents<IDeliveryShellParameter>().ToList().ForEach(d => d.SetDelivaryShellParameter(param));
				// Each shell is given its own return callback, so it goes back to this weapon's
				// pool when its activation ends.
				go.GetComponent<IPooler>().Activation(() => _Pooler.Free(go));
			});
		}
	}
}
