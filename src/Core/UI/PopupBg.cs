/*
 * Shows one background behind the topmost popup. Each frame it checks the UIBase popups found at
 * Start, shows its Root while any popup that uses a background is open, and sits just below the
 * highest of them.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;


namespace LansaNo.Core.UI
{
	public class PopupBg : MonoBehaviour
	{
		GameObject _UI;
		GameObject _Root;

		List<UIBase> _ListUI;

		float _BgAlpha;


		#region Unity methods

		void Awake()
		{
			_UI = name.Equals(GetType().Name) ? gameObject : (transform.Find(GetType().Name)?.gameObject);
			_Root = _UI.FindEx("Root");
			_BgAlpha = _Root.GetImage().color.a;
		}

		void Start()
		{
			_ListUI = GetComponentsInChildren<UIBase>()?.ToList();
			if (_ListUI == null || _ListUI.Count == 0) {
				_ListUI = transform.parent?.GetComponentsInChildren<UIBase>()?.ToList();
			}
		}

		void Update()
		{
			var isShow = false;
			var maxIndex = 0;
			_ListUI.ForEach(d => {
				if (d.IsEnableBg && d.IsShow) {
					isShow = true;
					maxIndex = Mathf.Max(maxIndex, d.SiblingIndex);
					if (maxIndex == d.SiblingIndex) {
						// The last shown popup with the highest sibling index sets the alpha: the
						// Root's original alpha, or 1/255 if its IsBgMask is false.
						_Root.GetImage().SetColorA(d.IsBgMask ? _BgAlpha : (1f / 255f));
					}
				}
			});

			_Root.SetActive(isShow);
			if (isShow) {
				_UI.transform.SetSiblingIndex(Mathf.Max(maxIndex - 1, 0));
			}
		}

		#endregion
	}
}
