/*
 * Final-selection card that tints itself by which slot is selected and plays a pop-in effect when
 * a different weapon is placed in it. Refresh(selecterSlot) picks the selected or unselected
 * background for this slot and recolours child images and texts. Disabling the object resets
 * scale, tweens and the selection look. The inherited equip marker is turned off by the empty
 * SetSlotIcon override.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using UniRx.Triggers;
using LansaNo.Core;

namespace LansaNo.App.View
{

    /// <summary>
    /// 最終選択アイテム
    /// </summary>
    public class WeaponSelectItemEquip : WeaponSelectItem
    {
        [SerializeField] private Image _ImageBg = default;
        [SerializeField] private GameObject _Unit = default;
        [SerializeField] private Sprite[] _BgNonSelect = default;
        [SerializeField] private Sprite[] _BgSelected = default;
        [SerializeField] private GameObject _BgEffect = default;
        [SerializeField] private Color _NonSelectColor = Color.red;
        [SerializeField] private Color _TextSelectColor = Color.blue;
        /// <summary>
        /// Twice-plus the base spacing: 15 × 2.059 = 30.885.
        /// </summary>
        protected override float OffsetAmount { get { return base.OffsetAmount * 2.059f; } }
        protected override void Start()
        {
            base.Start();
            // −1 means no slot is selected: unselected background and white images.
            Refresh(-1);
            // On disable, the scale and the background effect tweens are reset so the card
            // reappears in its resting state.
            gameObject.OnDisableAsObservable().Subscribe(_ =>
            {
                gameObject.transform.localScale = Vector3.one;
                LeanTween.cancel(_BgEffect.GetRectTransform(), true);
                Refresh(-1);
            });
        }
        public void Refresh(int selecterSlot)
        {
            // _Slot indexes both sprite arrays, so it must be set and within their length.
            _ImageBg.sprite = _Slot == selecterSlot ? _BgSelected[_Slot] : _BgNonSelect[_Slot];
            System.Func<Color> getColor = () =>
            {
                // Dims only when some other slot is selected: selecter 1 on slot 0 gives
                // _NonSelectColor, while −1 or a match gives white.
                return selecterSlot >= 0 && _Slot != selecterSlot ? _NonSelectColor : Color.white;
            };
            GetComponentsInChildren<Image>().ToList().ForEach(x =>
            {
                x.color = getColor();
            });
            // Texts get _TextSelectColor whatever the selection is.
            GetComponentsInChildren<Text>().ToList().ForEach(x =>
            {
                x.color = _TextSelectColor;
            });
        }
        protected override void SetSlotIcon()
        {
        }
        public override void SetParameter(WeaponParameter param)
        {
            if (gameObject.activeInHierarchy)
            {
                // Animates when the weapon number changes or when there was no previous parameter;
                // setting the same weapon again skips it.
                if (_Parameter?.Weapon.No != param?.Weapon.No || _Parameter == null)
                {
                    StartCoroutine(SetAnimEquip());
                }
            }
            base.SetParameter(param);
            // _Unit is hidden when the slot is cleared with null.
            _Unit.SetActive(param != null);
        }
        private IEnumerator SetAnimEquip()
        {
            // Waits one frame before scaling.
            yield return null;
            // Pops from 1.5 to 1 over 0.3 s, then shows the background effect at full alpha and
            // fades it out over 0.5 s after a 0.3 s delay, deactivating it at the end.
            gameObject.transform.localScale = new Vector3(1.5f, 1.5f, 1.0f);
            LeanTween.scale(gameObject, Vector3.one, 0.3f)
                .setEaseInSine()
                .setOnComplete(() =>
                {
                    _BgEffect.SetActive(true);
                    LeanTween.alpha(_BgEffect.GetRectTransform(), 1.0f, 0.0f);
                    LeanTween.alpha(_BgEffect.GetRectTransform(), 0.0f, 0.5f)
                        .setDelay(0.3f)
                        .setOnComplete(() =>
                        {
                            _BgEffect.SetActive(false);
                        });
                });
        }
    }
}
