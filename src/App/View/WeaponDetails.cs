/*
 * Popup that shows one weapon's details in one of four modes. OnOpen reads a WeaponDetailsParam,
 * stores the weapon and mode, sets the fixed images, publishes the weapon on StreamWeapon and
 * moves itself just after the given parent in sibling order. It then calls Refresh, which fills
 * level, attack and cost and shows or hides parts by mode. While the popup is active, each weapon
 * list from GameController replaces the shown weapon with the entry having the same Weapon.No and
 * refreshes. OnClose clears the header and publishes null.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using LansaNo.Core;
using LansaNo.Core.UI;
using LansaNo.Utility;
using UniRx;
using LansaNo.Ad;
using DG.Tweening;

namespace LansaNo.App.View
{
	public class WeaponDetails : UIBase
	{
		/// <summary>
		/// In GachaAcquired, level and attack are hidden and the acquired text and cost background
		/// are shown. Equipment shows both buttons, Detail only the enhance button, and GachaGet
		/// neither.
		/// </summary>
		public enum ShowType
		{
			Equipment,
			Detail,
			GachaGet,
			GachaAcquired,
		}
		
		[SerializeField]
		private Text _TextName = null;
		[SerializeField]
		private Image _ImageRarity = null;
		[SerializeField]
		private Image _ImageSpecial = null;
		[SerializeField]
		private Image _ImageShellType = null;
		[SerializeField]
		private Text _TextLv = null;
		[SerializeField]
		private Text _TextAtk = null;
		[SerializeField]
		private Text _TextCost = null;
		[SerializeField]
		private Text _TextAcquired = null;
		[SerializeField]
		private GameObject _CostBg = null;
		[SerializeField]
		private GameObject _ImageLv = null;
		[SerializeField]
		private GameObject _ImageAtk = null;
		[SerializeField]
		private Button _BtnEquipment = null;
		[SerializeField]
		private Button _BtnEnhancement = null;
		
		private WeaponParameter _WeaponParameter = null;
		private ShowType _ShowType = ShowType.Equipment;
		
		/// <summary>
		/// Emits the weapon on open and null on close.
		/// </summary>
		private Subject<WeaponParameter> _StreamWeapon = new Subject<WeaponParameter>();
		public class WeaponDetailsParam
		{
			public WeaponParameter Parameter { get; set; }
			public ShowType ShowType { get; set; }
			public Transform Parent { get; set; }
		}
		
		public IObservable<WeaponParameter> StreamWeapon { get { return _StreamWeapon; } }
		
		private void Start()
		{
			// 装備する
			_BtnEquipment.OnClickAsObservable().ThrottleFirst(TimeSpan.FromSeconds(Utility.Utility.ClickInterval)).Where(_ => _ShowType == ShowType.Equipment)
				.Subscribe(_ =>
					{
						// The equip click acts only in Equipment mode, the same mode in which
						// Refresh shows the button.
						OnDecide();
					});
			
			// 動画視聴で所持武器の最大レベルまで強化する
			_BtnEnhancement.OnClickAsObservable().ThrottleFirst(TimeSpan.FromSeconds(Utility.Utility.ClickInterval)).Where(_ => _ShowType == ShowType.Equipment || _ShowType == ShowType.Detail)
				.Subscribe(_ =>
					{
						var save = SaveManager.Instance;
						var game = GameController.Instance;
						var c = save.Game.WeaponList;
						// lv is the highest Lv among all saved weapons; for example, levels 12, 30
						// and 7 give 30, which replaces {lv} in the text. Max expects at least one
						// saved weapon.
						var lv = c.Max(x => x.Lv);
						
						// 確認ポップアップを表示
						var text = TextData.Get("Text_Video_Enhancement");
						text = text.Replace("{lv}", $"{lv}");
						UIManager.Instance.Show("CommonPopup", new PopupParam()
						{ArgmentObject = new CommonPopup.PopupParam()
								{
									Type = CommonPopup.PopupType.Double,
									Text = text
								}})
							.SetDecide(() =>
								{
									AdVideoIronSource.Show(() =>
										{
											// The level update, save and analytics run only inside
											// the callback given to AdVideoIronSource.Show.
											game.UpdateWeaponLv(_WeaponParameter, lv);
											save.Save();
											Analytics.SendEvent("EnhancementVideoMax", "Count");
										});
								});
					});
			
			// Runs only while the UI is active and a weapon is set; matching by Weapon.No keeps
			// the shown stats in step with level changes.
			GameController.Instance.StreamWeaponList.Where(_ => _UI.activeSelf)
				.Where(_ => _WeaponParameter != null)
				.Select(list =>
					{
						return list.Where(w => w.Weapon.No == _WeaponParameter.Weapon.No).FirstOrDefault();
					})
				.Where(param => param != null)
				.Subscribe(param =>
					{
						_WeaponParameter = param;
						Refresh();
					});
			
			AdVideoIronSource.StreamLoad.Subscribe(b =>
				{
					// The enhance button is enabled only while the ad stream reports true.
					_BtnEnhancement.interactable = b;
				});
		}
		
		public override void OnOpen()
		{
			base.OnOpen();
			// ArgmentObject must be a WeaponDetailsParam, or param is null and the next line
			// throws.
			var param = _PopupParam.ArgmentObject as WeaponDetailsParam;
			_ShowType = param.ShowType;
			_WeaponParameter = param.Parameter;
			_TextName.text = $"{_WeaponParameter.Name1}\n{_WeaponParameter.Name2}";
			_ImageRarity.sprite = UIManager.Instance.GetRaritySprite(_WeaponParameter.Weapon.Rarity);
			_ImageRarity.SetNativeSize();
			_ImageSpecial.sprite = UIManager.Instance.GetSpecialSprite(_WeaponParameter.Weapon.Special);
			_ImageShellType.sprite = UIManager.Instance.GetShellType(_WeaponParameter.Shell.Type, true);
			_StreamWeapon.OnNext(_WeaponParameter);
			// Placed right after the parent in sibling order, so it draws above the parent.
			transform.SetSiblingIndex(param.Parent.GetSiblingIndex() + 1);
			Refresh();
		}
		
		public override void OnClose()
		{
			base.OnClose();
			SetHeaderText(null);
			_StreamWeapon.OnNext(null);
		}
		
		private void Refresh()
		{
			_TextLv.text = $"{_WeaponParameter.Lv}";
			_TextAtk.text = $"{_WeaponParameter.Dps.ToUnit()}";
			// NextCost is negated before formatting; for example, 500 is shown as the ToUnit form
			// of -500.
			_TextCost.text = $"{(-_WeaponParameter.NextCost).ToUnit()}";
			_ImageLv.SetActive(!(_ShowType == ShowType.GachaAcquired));
			_ImageAtk.SetActive(!(_ShowType == ShowType.GachaAcquired));
			_TextAcquired.enabled = (_ShowType == ShowType.GachaAcquired);
			_CostBg.SetActive(_ShowType == ShowType.GachaAcquired);
			_TextLv.enabled = !(_ShowType == ShowType.GachaAcquired);
			_TextAtk.enabled = !(_ShowType == ShowType.GachaAcquired);
			_BtnEquipment.gameObject.SetActive(_ShowType == ShowType.Equipment);
			_BtnEnhancement.gameObject.SetActive(_ShowType == ShowType.Equipment || _ShowType == ShowType.Detail);
			// Detail mode sets no header here.
			switch (_ShowType)
			{
				case ShowType.Equipment:
					SetHeaderText("Text_Equipment");
					break;
				case ShowType.GachaGet:
					SetHeaderText("Text_GachaResult");
					break;
				case ShowType.GachaAcquired:
					SetHeaderText("Text_GachaResult");
					break;
			}
		}
		
		/// <summary>
		/// Left empty so this popup plays no decide sound.
		/// </summary>
		protected override void PlaySeDecide()
		{
		}
	}
}
