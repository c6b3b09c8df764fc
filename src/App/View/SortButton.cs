/*
 * Sort button under a parent IWeaponSelect. A click, throttled by ClickInterval, asks the parent
 * to sort by this button's type. Every sort type the parent emits switches the button to its
 * highlighted look if it matches, or back to its default look if not.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using LansaNo.Core;
using LansaNo.Core.UI;
using LansaNo.Utility;
using UnityEngine.Purchasing;
using UniRx;

namespace LansaNo.App.View
{
	public class SortButton : MonoBehaviour
	{
		/// <summary>
		/// Index 0 is the inactive background and index 1 the active one.
		/// </summary>
		[SerializeField]
		private Sprite[] _SpriteBg = null;
		[SerializeField]
		private Image _ImageBg = null;
		[SerializeField]
		private Text _Text = null;
		[SerializeField]
		private SortType _SortType = SortType.Level;
		
		public Color _HightLightColor = Color.white;
		/// <summary>
		/// Stored in Awake so the inactive state can restore the text's original colour.
		/// </summary>
		private Color _DefaultTextColor;
		
		private void Awake()
		{
			_DefaultTextColor = _Text.color;
			// Awake subscribes to select without a null check, so a parent implementing
			// IWeaponSelect is required.
			var select = GetComponentInParent<IWeaponSelect>();
			var btn = gameObject.GetComponent<Button>();
			if (btn != null)
			{
				btn.OnClickAsObservable().ThrottleFirst(TimeSpan.FromSeconds(Utility.Utility.ClickInterval))
					.Subscribe(_ =>
						{
							select.OnSort(_SortType);
						});
			}
			
			// 並び順ボタンの色変更（アクティブ）
			select.StreamSort().Where(type => type == _SortType)
				.Subscribe(_ =>
					{
						_ImageBg.sprite = _SpriteBg[1];
						_Text.color = _HightLightColor;
					});
			
			// 並び順ボタンの色変更（非アクティブ）
			select.StreamSort().Where(type => type != _SortType)
				.Subscribe(_ =>
					{
						_ImageBg.sprite = _SpriteBg[0];
						_Text.color = _DefaultTextColor;
					});
		}
	}
}
