/*
 * Tracks the latest equip per slot from GameController and builds or tears down the weapon objects
 * for them. CreateWeapon loads a unit prefab chosen by shell type for each filled slot, hands it
 * the WeaponParameter, and for slot 0 also adds the special weapon. Every created object is kept
 * in _Weapons so that DestroyWeapon can remove them, along with all pooled shells.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using UniRx;

namespace LansaNo.App
{
    /// <summary>
    /// Weapon
    /// </summary>
    public class Weapon : MonoBehaviour
    {
		private List<EquipData> _Equips = new List<EquipData>();
		public List<EquipData> Equips { get { return _Equips; } }

		private List<GameObject> _Weapons = new List<GameObject>();
        // Use this for initialization
        void Start()
        {
            LansaNo.Core.Singleton<GameController>.Instance.StreamEquip.Subscribe(data => 
            {
                // Replacing by slot keeps one entry per slot, in the order each slot was first
                // seen.
                var index = _Equips.FindIndex(e => e.Slot == data.Slot);
                if (index < 0)
                {
                    _Equips.Add(data);
                }
                else
                {
                    _Equips[index] = data;
                }
			});
		}



        public void CreateWeapon()
        {
            _Equips.ForEach(equip =>
            {
                // Slots whose parameter is null are empty and get no objects.
                if (equip.WeaponParameter == null)
                {
                    return;
                }
                
                Debug.Log(string.Format("slot:{0} no: {1} lv:{2}", equip.Slot, equip.WeaponParameter.Weapon.No, equip.WeaponParameter.Lv));

                // The path comes from GetWeaponPrefab and is loaded from Resources.
                var prefab = Resources.Load<GameObject>(GetWeaponPrefab(equip.WeaponParameter));
                var gameObj = GameObject.Instantiate(prefab, transform);
                gameObj.name = string.Format("Weapon{0}", equip.WeaponParameter.Weapon.No);
                // The parameter is handed over only when the prefab has an
                // IDeliveryWeaponParameter component.
                var delivary = gameObj.GetComponent<IDeliveryWeaponParameter>();
                if (delivary != null)
                {
                    delivary.SetDelivaryWeaponParameter(equip.WeaponParameter);
                }
                _Weapons.Add(gameObj);

                //special
                if (equip.Slot == 0 && equip.WeaponParameter.Special.PrefabWeapon != null)
                {
                    gameObj = GameObject.Instantiate(equip.WeaponParameter.Special.PrefabWeapon, transform);
                    gameObj.name = equip.WeaponParameter.Special.Name;
                    gameObj.GetComponent<IDeliveryWeaponParameter>().SetDelivaryWeaponParameter(equip.WeaponParameter);
                    _Weapons.Add(gameObj);
                }
            });
        }

        public void DestroyWeapon()
        {
            _Weapons.ForEach(w =>
            {
                Destroy(w);
            });

            _Weapons.Clear();

            //弾を削除
            var shellPooler = GameObject.FindGameObjectWithTag("Pooler/Shell").transform;
            for (var i = 0; i < shellPooler.childCount; ++i)
            {
                Destroy(shellPooler.GetChild(i).gameObject);
            }
        }

        public string GetWeaponPrefab(WeaponParameter param)
        {
            // Only Laser and BothSideLaser use the laser unit; Reflection and FullScreen take the
            // normal unit, unlike the grouping used in GetDps.
            switch (param.Shell.Type)
            {
                case ShellType.Laser:
                case ShellType.BothSideLaser:
                    return "Weapon/UnitWeaponLaser";

                default:
                    return "Weapon/UnitWeaponNormal";
            }

        }

    }

    /// <summary>
    /// Weapon numbers used by the tutorial; WeaponSelectItem.IsTutorial compares against
    /// GachaFirstWeaponNo.
    /// </summary>
    public class TutorialWeapon
    {
        public const int FirstWeaponNo = 98;
        public const int GachaFirstWeaponNo = 100;
    }
}
