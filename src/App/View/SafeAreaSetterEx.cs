/*
 * On tall screens, adds a SafeAreaSetter to each child button named ButtonClose, inactive ones
 * included, that is not inside a CommonPopup, then removes itself.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using LansaNo.Core;

namespace LansaNo.App.View
{
	public class SafeAreaSetterEx : SafeAreaSetter
	{
		/// <summary>
		/// base.Awake is not called, so this object itself is never moved.
		/// </summary>
		protected override void Awake()
		{
			if (LansaNo.Ad.AdUtility.IsVerticallyLong())
			{
				gameObject.GetComponentsInChildren<Button>(true)
					.Where(x => x.gameObject.name.Equals("ButtonClose"))
					.Where(x => x.GetComponentInParent<CommonPopup>() == null)
					.ToList()
					.ForEach(x => x.gameObject.AddComponent<SafeAreaSetter>());
			}
			Destroy(this);
		}
	}
}
