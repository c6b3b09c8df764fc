/*
 * Spins the weapon about z at Orbit.Speed degrees per second for as long as it updates.
 */
namespace LansaNo.App.Action.Weapon
{
	/// <summary>
	/// 単純に回転し続ける
	/// </summary>
	public class WeaponActionRotation : WeaponActionBase
	{
		protected override void Setup()
		{
			//-------------------------------
			// 回転
			//
			_Update = () =>
			{
				transform.Rotate(UnityEngine.Vector3.forward, _WeaponParam.Orbit.Speed * UnityEngine.Time.deltaTime);
			};
		}
	}
}
