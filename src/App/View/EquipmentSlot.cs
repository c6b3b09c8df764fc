/*
 * Shows one equip slot card for the slot index set in the inspector and upgrades the weapon in it
 * on tap. Outside the tutorial a tap adds one level, or about 1% of the current level once the
 * press has lasted over a second, costed by WeaponManager against the latest coin total. During
 * the tutorial only the first tutorial weapon below level 10 can gain single levels. A static
 * counter shared by all slots shows the balloon on the fifth short tap, or on any short tap in the
 * tutorial. LeanTween drives the slide-in, the equip pop and a background flash.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using UniRx.Triggers;
using LansaNo.Core;
using LansaNo.Utility;
using LansaNo.Touch;

namespace LansaNo.App.View
{
    public class EquipmentSlot : MonoBehaviour, IEquipmentSlot
    {
        const int BaloonShowCount = 5;

        [SerializeField] int _Slot;
        [SerializeField] Text _TextAtk;
        [SerializeField] Text _TextName;
        [SerializeField] Text _TextCost;
        [SerializeField] Text _TextLv;
        [SerializeField] Image _ImageRarity;
        [SerializeField] GameObject _BgEffect;
        [SerializeField] GameObject _Balloon;

        int _WeaponNo;
        /// <summary>
        /// Static, so short taps on any slot add to the same count.
        /// </summary>
        static int _ShortTapCount = 0;
        EquipData _EquipData;

        void Start()
        {
            var data = SaveManager.Instance.Game;
            var sound = SoundManager.Instance;
            var longTap = GetComponent<ObservableLongPointerInterval>();
            float? longTapStartTime = null;
            var totalCoin = new CustomInteger(0);

            longTap
                .OnObservableTap()
                .Where(_ => !App.Tutorial.TutorialManager.IsTutorial)
                .Where(_ => _WeaponNo > 0)
                .Subscribe(_ =>
                    {
                        var enhancement = 1ul;
                        var cost = _EquipData.WeaponParameter.NextCost;

                        // Records when the current press started; pointer up clears it, so each
                        // press starts timing again.
                        longTapStartTime = longTapStartTime ?? Time.time;

                        if (Time.time - longTapStartTime.Value > 1f)
                        {
                            // Lv 350 gives 3.5, truncated to 3. Lv 50 gives 0, which the next line
                            // raises to 1.
                            enhancement = (ulong)(_EquipData.WeaponParameter.Lv * 0.01f);
                            enhancement = enhancement == 0 ? 1 : enhancement;
                            // Limits the step so Lv plus enhancement cannot pass ulong.MaxValue.
                            enhancement = _EquipData.WeaponParameter.Lv >= ulong.MaxValue - enhancement ? ulong.MaxValue - _EquipData.WeaponParameter.Lv : enhancement;
                            // enhancement is passed by ref, so GetCostSum can change the step that
                            // is charged and applied.
                            cost = WeaponManager.GetCostSum(_EquipData.WeaponParameter.Lv, ref enhancement, totalCoin);
                        }

                        // Feedback plays only when the controller reports the enhancement
                        // succeeded.
                        if (GameController.Instance.EnhancementWeapon(_EquipData.WeaponParameter, enhancement, cost))
                        {
                            SetAnimEmphasis();
                            sound.PlaySe(SoundManager.Se.Decide);
                        }
                    });
            longTap.OnObservableTap()
                .Where(_ => App.Tutorial.TutorialManager.IsTutorial)
                .Where(_ => _WeaponNo == TutorialWeapon.FirstWeaponNo)
                .Where(_ => _EquipData.WeaponParameter.Lv < 10)
                .Subscribe(_ =>
                    {
                        GameController.Instance.EnhancementWeapon(_EquipData.WeaponParameter, 1, _EquipData.WeaponParameter.NextCost);
                        SetAnimEmphasis();
                        sound.PlaySe(SoundManager.Se.Decide);
                    });
            longTap.OnObservablePointerUp().Subscribe(_ => longTapStartTime = null);
            // A long press resets the shared short-tap count.
            longTap.OnObservableLong().Subscribe(_ => _ShortTapCount = 0);
            longTap.OnObservableShort().Subscribe(_ =>
                {
                    _ShortTapCount++;

                    if (_ShortTapCount >= BaloonShowCount || App.Tutorial.TutorialManager.IsTutorial)
                    {
                        _ShortTapCount = 0;
                        _Balloon.SendEvent();
                    }
                });
            this.OnDisableAsObservable()
                    .Subscribe(_ =>
                    {
                        // Resetting scale and cancelling tweens on disable stops a reopened slot
                        // from resuming mid-animation.
                        gameObject.transform.localScale = Vector3.one;
                        LeanTween.cancel(gameObject.GetRectTransform());
                        LeanTween.cancel(_BgEffect.GetRectTransform(), true);
                    });
            GameController.Instance.StreamTotalCoin.Subscribe(x => totalCoin = x);
        }

        void Refresh()
        {
            var canvasGroup = GetComponent<CanvasGroup>();

            // An empty slot only becomes non-interactive; its texts keep their last values.
            if (_EquipData == null)
            {
                canvasGroup.interactable = false;
                return;
            }

            canvasGroup.interactable = true;
            _TextAtk.text = string.Format("{0}", _EquipData.WeaponParameter.Dps.ToUnit(false, false));
            _TextName.text = string.Format("{0} {1}", _EquipData.WeaponParameter.Name1, _EquipData.WeaponParameter.Name2);
            _TextCost.text = string.Format("{0}", _EquipData.WeaponParameter.NextCost.ToUnit(false, true));
            _TextLv.text = string.Format("{0}", _EquipData.WeaponParameter.Lv);
            _WeaponNo = _EquipData.WeaponParameter.Weapon.No;
            _ImageRarity.sprite = UIManager.Instance.GetRaritySprite(_EquipData.WeaponParameter.Weapon.Rarity);
            _ImageRarity.enabled = true;

            var rarityRect = _ImageRarity.gameObject.GetRectTransform().sizeDelta;
            var rarityBounds = _ImageRarity.sprite.bounds.size;

            // Keeps the sprite's aspect ratio at the current height: bounds 2 by 1 and height 40
            // give width 80.
            rarityRect.x = (rarityBounds.x / rarityBounds.y) * rarityRect.y;
            _ImageRarity.gameObject.GetRectTransform().sizeDelta = rarityRect;
        }

        void IEquipmentSlot.UpdateEquip(EquipData equip)
        {
            // Every slot receives every equip event, and each keeps only its own.
            if (equip.Slot != _Slot) return;

            _EquipData = equip;
            Refresh();
        }
        void IEquipmentSlot.UpdateSlotInfo()
        {
            Refresh();
        }
        void IEquipmentSlot.UpdateEnhancement(CustomInteger total)
        {
            if (_EquipData == null) return;

            // The cost is fully opaque when the total covers NextCost, and at 0.25 alpha
            // otherwise.
            _TextCost.SetColorA(total >= _EquipData.WeaponParameter.NextCost ? 1f : 0.25f);
        }
        void IEquipmentSlot.SetAnimOpen()
        {
            StartCoroutine(SetAnimOpenSub());
        }
        IEnumerator SetAnimOpenSub()
        {
            var rect = gameObject.GetRectTransform();

            // Starts a screen width to the right. After one frame it slides in with a 0.1 s delay
            // per slot index, so slot 2 starts at 0.2 s.
            rect.SetAnchoredPositionX(Screen.width);

            yield return null;

            LeanTween.moveX(rect, 0f, 0.5f).setDelay(_Slot * 0.1f).setEaseOutBack().setOvershoot(0.6f);
        }
        void IEquipmentSlot.SetAnimEquip(EquipData equip)
        {
            if (!gameObject.activeInHierarchy) return;

            // Pops only when this slot's weapon actually changes, compared before UpdateEquip
            // updates _WeaponNo.
            if (_Slot == equip.Slot && _WeaponNo != equip.WeaponParameter.Weapon.No) StartCoroutine(SetAnimEquipSub());
        }
        IEnumerator SetAnimEquipSub()
        {
            yield return null;

            var rect = gameObject.GetRectTransform();

            rect.SetScale(1.5f, 1.5f, 1f);
            // Shrinks from 1.5 to 1 over 0.3 s, then flashes the background.
            LeanTween.scale(rect, Vector3.one, 0.3f).setEaseInSine().setOnComplete(SetAnimEmphasis);
        }
        void SetAnimEmphasis()
        {
            var rect = _BgEffect.GetRectTransform();

            _BgEffect.SetActive(true);
            // Cancelling first lets rapid taps restart the flash: alpha jumps to 1, then fades to
            // 0 over 0.5 s after 0.3 s, and the effect is hidden.
            LeanTween.cancel(rect);
            LeanTween.alpha(rect, 1.0f, 0f);
            LeanTween.alpha(rect, 0f, 0.5f).setDelay(0.3f)
                .setOnComplete(() => _BgEffect.SetActive(false));
        }
    }
}
