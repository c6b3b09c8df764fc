/*
 * Weapon card in a selection view. SetParameter stores a WeaponParameter and flags a refresh,
 * which Update carries out as Refresh, filling name, rarity, shell type, DPS and barrel icons.
 * Start forwards throttled clicks to the nearest parent IWeaponSelect and, when GameController
 * publishes a new weapon list, takes the entry with the same weapon number to update the shown
 * DPS. Awake subscribes to the parent's equip stream to mark the card with a header sprite chosen
 * by its position in the equip list.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using LansaNo.Core;

namespace LansaNo.App.View
{
    public class WeaponSelectItem : MonoBehaviour
    {     
        /// <summary>
        /// Reads _Parameter, so it needs a parameter set first.
        /// </summary>
        public bool IsTutorial { get { return _Parameter.Weapon.No == TutorialWeapon.GachaFirstWeaponNo; } }

        /// <summary>
        /// 何番目の装備スロットか
        /// </summary>
        [SerializeField] protected int _Slot = -1;

        [SerializeField] private Text _TextName = default;
        [SerializeField] private Image _ImageRarity = default;
        [SerializeField] private Text _TextAtk = default;
        [SerializeField] private Image[] _ImageOrbit = default;
        [SerializeField] private Image _ImageShellType = default;

        [System.Serializable]
        private class SpriteShell
        {
            public int No;
            public Sprite Sprite;
        }

        [SerializeField] List<SpriteShell> _SpriteShell = default;

        [SerializeField] private GameObject _EnhancementBg = default;
        [SerializeField] private Image _EnhancementHeader = default;
        [SerializeField] private Sprite[] _EnhancementHeaderSprite = default;

        /// <summary>
        /// Set by SetParameter and cleared at the start of Refresh.
        /// </summary>
        private bool _IsReqRefresh = false;
        protected WeaponParameter _Parameter = null;

        private void Awake()
        {
            //最初に1回やれば、親が変わることはない
            SetSlotIcon();
        }

        /// <summary>
        /// Multiplier from a barrel's Offset to its icon's local position; subclasses scale it.
        /// </summary>
        protected virtual float OffsetAmount { get { return 15.0f; } }

        protected virtual void Start()
        {
            var button = GetComponent<Button>();
            if (button != null)
            {
                // ThrottleFirst accepts one click and ignores the rest for ClickInterval seconds.
                button.OnClickAsObservable()
                    .ThrottleFirst(System.TimeSpan.FromSeconds(Utility.Utility.ClickInterval))
                    .Subscribe(_ =>
                    {
                        // The parent is looked up on each click; with none, the click does
                        // nothing.
                        var view = GetComponentInParent<IWeaponSelect>();
                        if (view == null)
                        {
                            return;
                        }
                        view.OnSelect(_Slot, _Parameter);
                    });
            }


            // Only while a parameter exists, it picks the list entry with the same weapon number
            // and replaces _Parameter, then refreshes only the attack text, not icons or name.
            Singleton<GameController>.Instance.StreamWeaponList
                .Where(_ => _Parameter != null)
                .Select(list =>
            {
                return list.Where(w => w.Weapon.No == _Parameter.Weapon.No).FirstOrDefault();
            })
                .Where(param => param != null)
                .Subscribe(param =>
            {
                _Parameter = param;
                ApplyUI();
            }).AddTo(gameObject);


            // Draws any parameter that was assigned before Start ran.
            Refresh();
        }



        protected virtual void SetSlotIcon()
        {
            var view = GetComponentInParent<IWeaponSelect>();
            if (view == null)
            {
                return;
            }
            // Each emission first hides the markers, then, if this weapon's number is in the equip
            // list, shows them with the header sprite at that position; index 2 uses
            // _EnhancementHeaderSprite[2].
            view.StreamEquip().Subscribe(equips =>
            {
                _EnhancementBg.SetActive(false);
                _EnhancementHeader.gameObject.SetActive(false);
                var index = equips.ToList().IndexOf(_Parameter.Weapon.No);
                if (index >= 0)
                {
                    _EnhancementBg.SetActive(true);
                    _EnhancementHeader.gameObject.SetActive(true);
                    _EnhancementHeader.sprite = _EnhancementHeaderSprite[index];
                }
            }).AddTo(gameObject);
        }

        /// <summary>
        /// The flag defers the redraw to the next Update after SetParameter.
        /// </summary>
        void Update()
        {
            if (_IsReqRefresh)
            {
                Refresh();
            }
        }

        public virtual void SetParameter(WeaponParameter param)
        {
            _IsReqRefresh = true;

            _Parameter = param;
        }

        private void Refresh()
        {
            _IsReqRefresh = false;

            // With no parameter, barrel icons and rarity are hidden and nothing else is touched.
            if (_Parameter == null)
            {
                _ImageOrbit.ToList().ForEach(o => o.gameObject.SetActive(false));
                _ImageRarity.enabled = false;
                return;
            }

            if (_TextName != null)
            {
                // string.Format prints a null Name2 as empty, leaving the second line blank.
                _TextName.text = string.Format("{0}\n{1}", _Parameter.Name1, _Parameter.Name2);
            }

            _ImageRarity.enabled = true;
            _ImageRarity.sprite = UIManager.Instance.GetRaritySprite(_Parameter.Weapon.Rarity);
            var size = _ImageRarity.gameObject.GetRectTransform().sizeDelta;
            var spriteSize = _ImageRarity.sprite.bounds.size;
            // Keeps the sprite's aspect at the current height: a 2×1 sprite at height 40 becomes
            // 80 wide.
            size.x = spriteSize.x / spriteSize.y * size.y;
            _ImageRarity.gameObject.GetRectTransform().sizeDelta = size;


            if (_ImageShellType != null)
            {
                _ImageShellType.sprite = UIManager.Instance.GetShellType(_Parameter.Shell.Type, false);
            }

            ApplyUI();

            // All icons are hidden, then barrel i uses icon i, so _ImageOrbit must have at least
            // as many entries as the orbit has barrels.
            _ImageOrbit.ToList().ForEach(o => o.gameObject.SetActive(false));
            _Parameter.Orbit.Barrel.ForEach(b =>
            {
                var index = _Parameter.Orbit.Barrel.IndexOf(b);
                _ImageOrbit[index].gameObject.SetActive(true);
                // Rotation is the barrel angle negated about Z.
                _ImageOrbit[index].transform.SetLocalEulerAngleZ(-b.Angle);
                _ImageOrbit[index].transform.localPosition = b.Offset * OffsetAmount;

                // The prefab name, with its first five characters dropped, must parse as an int;
                // for example "ABCDE7" gives 7.
                var nameNo = int.Parse(_Parameter.Weapon.PrefabShell.name.Substring(5));

                // With no matching entry, the icon keeps its current sprite.
                var spriteShell = _SpriteShell.Where(s => s.No == nameNo).FirstOrDefault();
                if(spriteShell != null)
				{
                    _ImageOrbit[index].sprite = spriteShell.Sprite;
                }
            });
        }

		private void ApplyUI()
		{
			// Shows the DPS, not the per-shot damage, formatted by ToAtk.
			_TextAtk.text = string.Format("{0}", _Parameter.Dps.ToAtk(true));
		}

		/// <summary>
		/// アニメーション
		/// </summary>
		public void SetAnimation(string trigger)
        {
            // Requires an Animator on the same object.
            var anm = GetComponent<Animator>();
            anm.SetTrigger(trigger);
        }
    }
}
