/*
 * Sets up one laser segment per child SpriteRenderer instead of the single one the base class
 * uses. The renderer at index 1 gets a 180° offset, so it grows out the opposite side.
 */
using System.Linq;
using UnityEngine;

namespace LansaNo.App.Action.Shell
{
	/// <summary>
	/// レーザー時に両側までサイズが伸びる
	/// </summary>
	public class ShellActionBothSideLaser : ShellActionLaser
	{
		/// <summary>
		/// Replaces the base Awake completely, so the base single-sprite entry is not added.
		/// </summary>
		protected override void Awake()
		{
			var renderes = GetComponentsInChildren<SpriteRenderer>();
			renderes.ToList().ForEach(r =>
				{
					// The position in the child order decides which renderer is reversed.
					var index = renderes.ToList().IndexOf(r);
					var data = new LaserData();
					data.Render = r;
					data.InitHeight = r.size.y;
					data.AddAngle = index == 1 ? 180f : 0f;
					_LaserData.Add(data);
				});
		}
	}
}
