/*
 * Swings the weapon's local z angle back and forth across Orbit.Angle degrees, centred on zero,
 * with cosine easing at each end. Angle and speed are read once, in Setup.
 */
using UnityEngine;

namespace LansaNo.App.Action.Weapon
{
	/// <summary>
	/// 往復して回転し続ける
	/// </summary>
	public class WeaponActionRotationPingPong : WeaponActionBase
	{
		protected override void Setup()
		{
			//-------------------------------
			// Time
			//
			var timer = 0f;

			var angle = _WeaponParam.Orbit.Angle;
			// Dividing by 180 makes the 0..2 timer one full swing cycle; a Speed of 90 gives 0.5
			// per second, so one cycle takes 4 s.
			var speed = _WeaponParam.Orbit.Speed / 180f;

			_Update = () =>
			{
				timer = Mathf.Repeat(timer + speed * Time.deltaTime, 2.0f);
				// Maps the timer to a value going from 1 to 0 and back; with Angle 60 the weapon
				// starts at +30° and swings to -30°.
				var time = Mathf.Cos(timer * Mathf.PI) * 0.5f + 0.5f;
				var euler = transform.localEulerAngles;
				euler.z = Mathf.Lerp(-angle * 0.5f, angle * 0.5f, time);

				transform.localEulerAngles = euler;
			};
		}
	}
}
