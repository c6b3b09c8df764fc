/*
 * Runs the weapon enhancement screen by collecting the IEquipmentSlot children and feeding them
 * from the game controller's equip, coin and weapon-list streams, so names, stats and cost tint
 * stay current. Opening refreshes and animates the slots, emits true on the activation stream and
 * shows the banner ad. Closing emits false, saves weapon data and sends ReturnResult. The
 * strongest button equips weapons in order of DPS, then level. Analytics records the highest
 * weapon level on open and, on close, reports the largest threshold passed since then.
 */
using System;
using System.Collections;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UniRx;
using UniRx.Triggers;
using LansaNo.Ad;
using LansaNo.Core;
using LansaNo.Core.UI;
using LansaNo.Touch;
using LansaNo.App.Tutorial;

namespace LansaNo.App.View
{
    public class Enhancement : UIBase, IPreview
    {
        public class EnhancementParameter
        {
            public Transform Parent { get; set; }
            public int WeaponNo { get; set; }
        }

        [SerializeField] Button _BtnStrongest;
        [SerializeField] IconSp _IconSp;

        Subject<bool> _StreamActivated = new Subject<bool>();
        UnityAction<IEquipmentSlot> _UpdateEnhancement;
        ulong _OldLv;

        public override bool IsEnableBg { get { return false; } }
        protected override string HeaderTextId { get { return "Text_Equip"; } }

        void Start()
        {
            // Passing true includes inactive slots, so hidden slots are updated too.
            var slots = GetComponentsInChildren<IEquipmentSlot>(true).ToList();

            GameController.Instance.StreamEquip.Subscribe(x =>
            {
                slots.ForEach(slot =>
                {
                    // SetAnimEquip compares against the slot's previous weapon number, which
                    // UpdateEquip overwrites through Refresh, so this order decides whether the
                    // equip animation plays.
                    slot.SetAnimEquip(x);
                    slot.UpdateEquip(x);
                    _UpdateEnhancement(slot);
                });
            });
            GameController.Instance.StreamEquip.Where(x => x.Slot == 0).Subscribe(x => _IconSp.OnRefreshIcon(x.WeaponParameter.Weapon.Special));

            var total = new CustomInteger(0);
            List<WeaponParameter> weaponList = null;

            // The lambda captures the local total, so each coin emission's reassignment below is
            // what later calls compare costs against.
            _UpdateEnhancement = slot => slot.UpdateEnhancement(total);

            GameController.Instance.StreamTotalCoin.Subscribe(coin =>
            {
                total = coin;
                slots.ForEach(x => _UpdateEnhancement(x));
            });
            GameController.Instance.StreamWeaponList.Subscribe(list =>
            {
                weaponList = list;
                // Strongest reads one sorted index per slot, so this needs at least as many
                // weapons as there are slots.
                _BtnStrongest.interactable = weaponList.Count >= 3;
                slots.ForEach(x => _UpdateEnhancement(x));
            });

            if (_BtnStrongest != null)
            {
                // ThrottleFirst drops further clicks inside the click interval, and weaponList is
                // the captured local, so the latest list is used.
                _BtnStrongest.OnClickAsObservable()
                    .ThrottleFirst(TimeSpan.FromSeconds(Utility.Utility.ClickInterval))
                    .Subscribe(_ => Strongest(weaponList));
            }
        }

        public override void OnOpen()
        {
            base.OnOpen();

            var slotList = GetComponentsInChildren<IEquipmentSlot>(true).ToList();

            slotList.ForEach(x =>
            {
                x.UpdateSlotInfo();
                x.SetAnimOpen();
                _UpdateEnhancement(x);
            });
            _IconSp.SetAnimOpen();
            _StreamActivated.OnNext(true);

            PlaySeDecide();

            AdBanner.Show();
            AdRectangle.Hide();
            Analytics(true);
        }

        public override void OnClose()
        {
            // Without this guard a second close would save again and resend ReturnResult.
            if (!IsShow) return;

            base.OnClose();

            _StreamActivated.OnNext(false);
            GameController.Instance.SaveWeaponData();
            UIManager.Instance.SendEvent(UIEvent.ReturnResult);

            AdBanner.Hide();
            AdRectangle.Show();
            Analytics(false);
        }

        void Strongest(List<WeaponParameter> weaponList)
        {
            var listIndex = new List<int>();

            // Builds the index list 0..n-1 so sorting reorders indices instead of the weapon list
            // itself.
            weaponList.ForEach(x => listIndex.Add(weaponList.IndexOf(x)));
            // Orders by descending Dps, with the difference reduced to its sign, and breaks ties
            // by descending Lv; Dps 20 sorts before Dps 10.
            listIndex.Sort((a, b) => weaponList[b].Dps != weaponList[a].Dps ? (weaponList[b].Dps - weaponList[a].Dps > 0 ? 1 : -1) : weaponList[b].Lv.CompareTo(weaponList[a].Lv));

            var equipCount = GetComponentsInChildren<IEquipmentSlot>(true).Length;

            for (var i = 0; i < equipCount; i++)
            {
                // Slot 0 receives the strongest weapon, slot 1 the next, and so on.
                GameController.Instance.ApplyEquip(i, weaponList[listIndex[i]].Weapon.No);
            }
            PlaySeDecide();
        }
        /// <summary>
        /// Waits one frame, then sec seconds, then calls cb if one was given.
        /// </summary>
        IEnumerator WaitSlotAnim(float sec, UnityAction cb)
        {
            yield return null;

            yield return new WaitForSeconds(sec);

            if (cb != null)
            {
                cb();
            }
        }

        public IObservable<bool> OnActivated() { return _StreamActivated; }

        void Analytics(bool isOpen)
        {
            var lv = new ulong[] { 50, 100, 500, 1000, 2000, 5000, 10000, 50000, 100000, 5000000, 10000000, 100000000 };

            // Any exception, such as Max over an empty weapon list, is swallowed, so analytics
            // never interrupts opening or closing.
            try
            {
                var data = SaveManager.Instance.Game;
                var total = data.WeaponList.Max(x => x.Lv);

                if (isOpen) _OldLv = total;
                else
                {
                    // Picks the largest threshold in (old, current]; old 80 and current 1200 gives
                    // 1000. LastOrDefault returns 0 when none match, which sends nothing.
                    var target = lv.LastOrDefault(x => _OldLv < x && x <= total);

                    if (target > 0) App.Analytics.SendEvent("WeaponLv", string.Format("Lv{0}", target), 1);
                }
            }
            catch { }
        }
    }
}
