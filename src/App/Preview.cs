/*
 * Drives a weapon preview rendered through a dedicated camera. Its children stay hidden until an
 * IPreview view activates; the equipped weapon is then rebuilt and shown, and the children hide
 * again only after every activated view has deactivated. Equip events are tracked per slot, so the
 * preview rebuilds only when a slot's weapon number changes. A WeaponDetails selection swaps in a
 * single weapon prefab until a null selection restores the equipped set.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using LansaNo.App.View;
using LansaNo.Core;
using LansaNo.Utility;
using UniRx;
using UniRx.Triggers;

namespace LansaNo.App
{
	public class Preview : ActionBase
	{
		[SerializeField]
		GameObject[] _View = null;
		[SerializeField]
		Camera _CameraPreview = null;
		[SerializeField]
		WeaponDetails _WeaponDetails = null;

		/// <summary>
		/// Last known weapon number per slot; the slot in equip data must be 0 to 2.
		/// </summary>
		int[] _SlotWeaponNo = new int[3];

		void Start()
		{
			var weapon = GetComponentInChildren<Weapon>(true);
			bool isActive = false;
			GameObject weaponDetail = null;

			for (int c = 0; c < transform.childCount; c++) { transform.GetChild(c).gameObject.SetActive(false); }

			var applayWeapon = (UnityEngine.Events.UnityAction)(() => {
				weapon.DestroyWeapon();
				weapon.CreateWeapon();
				// Waits one frame so the newly created weapon objects are present when the
				// IPreviewWeapon lookup runs.
				NextFrameAction(() => {
					GetComponentsInChildren<IPreviewWeapon>().ToList().ForEach(i => i.OnPreview());
				});
			});

			Singleton<GameController>.Instance.StreamEquip
				.Where(_ => !isActive)
				.Subscribe(data => {
					_SlotWeaponNo[data.Slot] = data.WeaponParameter.Weapon.No;

				});

			// While the preview is shown and no detail weapon is displayed, compares one frame
			// later and rebuilds only on a changed number.
			Singleton<GameController>.Instance.StreamEquip
				.Where(_ => isActive)
				.Where(_ => weaponDetail == null)
				.DelayFrame(1)
				.Subscribe(data => {
					if (data.WeaponParameter.Weapon.No != _SlotWeaponNo[data.Slot])
					{
						_SlotWeaponNo[data.Slot] = data.WeaponParameter.Weapon.No;
						applayWeapon();
					}
				});

			// Counts active views: with two open and one closed the counter is 1 and the preview
			// stays. It hides at 0, and the counter is reset to 0 there so extra deactivations
			// cannot push it negative.
			int showCounter = 0;
			_View.Select(view => view.GetComponent<IPreview>()).ToList().ForEach(stream => {
				stream.OnActivated().Where(b => b).Subscribe(_ => {
					showCounter++;
					isActive = true;
					Destroy(weaponDetail);
					weaponDetail = null;
					applayWeapon();
					SetupScreenPos(_CameraPreview);
					for (int c = 0; c < transform.childCount; c++) { transform.GetChild(c).gameObject.SetActive(true); }
				});
				stream.OnActivated().Where(b => !b).Do(_ => {
					showCounter--;
				}).Where(_ => showCounter <= 0).Subscribe(_ => {
					showCounter = 0;
					isActive = false;
					weapon.DestroyWeapon();
					SetupScreenPos(null);
					for (int c = 0; c < transform.childCount; c++) { transform.GetChild(c).gameObject.SetActive(false); }
				});
			});

			_WeaponDetails.StreamWeapon.Subscribe(param => {
				Destroy(weaponDetail);
				weaponDetail = null;
				if (param != null)
				{
					weapon.DestroyWeapon();
					var prefab = Resources.Load<GameObject>(weapon.GetWeaponPrefab(param));
					weaponDetail = Instantiate(prefab, transform);
					weaponDetail.name = $"Weapon{param.Weapon.No}";
					var dp = weaponDetail.GetComponent<IDeliveryWeaponParameter>();
					if (dp != null) { dp.SetDelivaryWeaponParameter(param); }
					NextFrameAction(() => {
						GetComponentsInChildren<IPreviewWeapon>().ToList().ForEach(i => i.OnPreview());
					});
				}
				else
				{
					applayWeapon();
				}
			});
		}
	}
}
