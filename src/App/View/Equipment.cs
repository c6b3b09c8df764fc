/*
 * Shows a weapon selection grid with one prefab item per owned weapon and three slot views for the
 * equipped weapons. A weapon-list emission only marks the grid stale, so it is rebuilt on the next
 * open. Equip emissions update the slot views and republish the equipped weapon numbers. Selecting
 * a slot starts assignment mode. Then picking a weapon opens WeaponDetails, whose decide callback
 * equips it in the remembered slot. Sorting moves existing items by sibling index and never
 * recreates them.
 */
using System.Collections.Generic;
using System.Linq;
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UniRx;
using LansaNo.Core;
using LansaNo.Core.UI;
using LansaNo.Ad;
using LansaNo.Touch;
using LansaNo.Utility;

namespace LansaNo.App.View
{
    public class Equipment : UIBase, IWeaponSelect
    {
        [SerializeField] GameObject _PrefabScrollItem;
        [SerializeField] RectTransform _Content;
        [SerializeField] WeaponSelectItem[] _Slots;

        List<GameObject> _ItemList = new List<GameObject>();
        Subject<SortType> _StreamSort = new Subject<SortType>();
        Subject<int[]> _StreamEquip = new Subject<int[]>();
        /// <summary>
        /// Weapon number per slot index; the selection logic treats values of 0 or less as an empty
        /// slot.
        /// </summary>
        int[] _SlotWeaponNo = new int[3];
        /// <summary>
        /// -1 means no slot is awaiting assignment.
        /// </summary>
        int _Slot = -1;
        bool _IsCreate;
        List<WeaponParameter> _WeaponList;
        SortType _SortType;

        public override bool IsEnableBg { get { return false; } }
        protected override string HeaderTextId { get { return "Text_Equipment"; } }

        void Start()
        {
            GameController.Instance.StreamWeaponList.Subscribe(list =>
            {
                _IsCreate = false;
                _WeaponList = list;
            });

            GameController.Instance.StreamEquip.Subscribe(data =>
            {
                _Slots[data.Slot].SetParameter(data.WeaponParameter);
                _SlotWeaponNo[data.Slot] = data.WeaponParameter.Weapon.No;
                // The same array instance is emitted each time, so subscribers see it change in
                // place.
                _StreamEquip.OnNext(_SlotWeaponNo);
            });
        }

        public override void OnOpen()
        {
            base.OnOpen();
            // The grid must exist before Sort, which indexes _ItemList by weapon index. Each open
            // resets to the Get order and scrolls to the top.
            CreateList();
            _SortType = SortType.Get;
            _Content.SetAnchoredPositionY(0f);
            Sort(true);
            _StreamSort.OnNext(_SortType);
            _StreamEquip.OnNext(_SlotWeaponNo);
            // Raised while the grid is open; OnClose sets it back to -1.
            EventSystemController.SetDragThreshold(50);
        }

        public override void OnClose()
        {
            base.OnClose();
            _Slot = -1;
            EventSystemController.SetDragThreshold(-1);
        }

        void CreateList()
        {
            if (_IsCreate) return;

            _IsCreate = true;

            if (_ItemList.Count > 0)
            {
                // DestroyImmediate removes old items at once, so they are gone before the new
                // items are added.
                _ItemList.ForEach(item => GameObject.DestroyImmediate(item));
                _ItemList.Clear();
            }

            // The grid is three columns: 7 weapons gives ceil(7/3) = 3 rows, so height is padding
            // plus 3 cells plus 2 spacings.
            var lineCount = Mathf.CeilToInt(_WeaponList.Count / 3f);
            var gl = _Content.GetComponent<GridLayoutGroup>();
            var height = gl.padding.top + gl.padding.bottom + lineCount * gl.cellSize.y + (lineCount - 1) * gl.spacing.y;

            _Content.sizeDelta = new Vector2(_Content.sizeDelta.x, height);

            _WeaponList.ForEach(weapon =>
            {
                // Items are created in weapon-list order, so _ItemList[i] belongs to
                // _WeaponList[i], and Sort relies on that.
                var item = Instantiate(_PrefabScrollItem, _Content, false);

                item.GetComponent<WeaponSelectItem>().SetParameter(weapon);
                _ItemList.Add(item);
            });
        }
        void Sort(bool isFirst = false)
        {
            var listIndex = new int[_WeaponList.Count];

            for (var i = 0; i < listIndex.Length; i++)
            {
                listIndex[i] = i;
            }

            _ItemList.ForEach(w => w.SetActive(true));

            switch (_SortType)
            {
                case SortType.Get:
                    // The Get order shows the last list entry first.
                    listIndex = listIndex.Reverse().ToArray();
                    break;
                case SortType.Atk:
                    var listDps = listIndex.ToList();
                    // Same ordering as the strongest-equip button: descending Dps, then descending
                    // Lv.
                    listDps.Sort((a, b) => _WeaponList[b].Dps != _WeaponList[a].Dps ? (_WeaponList[b].Dps - _WeaponList[a].Dps > 0 ? 1 : -1) : _WeaponList[b].Lv.CompareTo(_WeaponList[a].Lv));
                    listIndex = listDps.ToArray();
                    break;
                case SortType.Rarity:
                    var listRarity = listIndex.ToList();
                    listRarity.Sort((a, b) =>
                    {
                        // Descending rarity by enum value, then descending level; equal rarity and
                        // level gives 0.
                        var rarity = (int)_WeaponList[b].Weapon.Rarity - (int)_WeaponList[a].Weapon.Rarity;

                        if (rarity == 0)
                        {
                            if (_WeaponList[b].Lv > _WeaponList[a].Lv) rarity = 1;
                            else if (_WeaponList[b].Lv < _WeaponList[a].Lv) rarity = -1;
                        }
                        return rarity;
                    });
                    listIndex = listRarity.ToArray();
                    break;
            }

            // Moving the item with the i-th sorted weapon to sibling index i makes the grid layout
            // show the sorted order. Both bounds are checked because the weapon list can change
            // after the items were built.
            for (var i = 0; i < _ItemList.Count && i < listIndex.Length; i++)
            {
                _ItemList[listIndex[i]].transform.SetSiblingIndex(i);
            }
        }
        void IWeaponSelect.OnSelect(int slot, WeaponParameter parameter)
        {
            var equips = GetComponentsInChildren<WeaponSelectItemEquip>(true).ToList();

            // A non-negative slot means a slot was tapped: remember it, update the equip markers
            // and make every item emphasize.
            if (slot >= 0)
            {
                _Slot = slot;
                equips.ForEach(x => x.Refresh(slot));
                _ItemList.Select(x => x.GetComponent<WeaponSelectItem>()).ToList().ForEach(x => x.SetAnimation("IsEmphasis"));
            }
            else
            {
                var type = WeaponDetails.ShowType.Equipment;

                // Detail mode, where nothing is equipped, is used when no slot is chosen, when the
                // chosen slot is empty and the weapon is already in another slot, or when the slot
                // already holds it. With _Slot 1 and slots {5,0,7}, tapping weapon 7 shows Detail.
                if (_Slot < 0) type = WeaponDetails.ShowType.Detail;
                else if (_SlotWeaponNo[_Slot] <= 0 && _SlotWeaponNo.Any(x => x == parameter.Weapon.No)) type = WeaponDetails.ShowType.Detail;
                else if (_SlotWeaponNo[_Slot] == parameter.Weapon.No) type = WeaponDetails.ShowType.Detail;

                UIManager.Instance
                    .Show("WeaponDetails", new PopupParam()
                    {
                        ArgmentObject = new WeaponDetails.WeaponDetailsParam()
                        {
                            Parameter = parameter,
                            ShowType = type,
                            Parent = transform
                        }
                    })
                    .SetDecide(() =>
                    {
                        // Reads _Slot when decide is pressed, then clears it and updates the
                        // markers.
                        GameController.Instance.ApplyEquip(_Slot, parameter.Weapon.No);
                        _Slot = -1;
                        equips.ForEach(x => x.Refresh(_Slot));
                    });
            }

            PlaySeDecide();
        }
        void IWeaponSelect.OnSort(SortType sortType)
        {
            // The new type is published before reordering so sort controls update together with
            // the grid.
            _SortType = sortType;
            _StreamSort.OnNext(sortType);
            Sort();
            PlaySeDecide();
        }
        IObservable<SortType> IWeaponSelect.StreamSort() { return _StreamSort; }
        IObservable<int[]> IWeaponSelect.StreamEquip() { return _StreamEquip; }
    }
}
