/*
 * Runs a scripted guided sequence over the live game from a single coroutine that Start launches.
 * The coroutine waits in turn on game status and event streams, UI events, panel visibility and
 * button clicks. Between waits it spotlights one button at a time: SetBlack shows or dims an
 * overlay, SetCircle and SetBox move a circular or rectangular mask onto the target and point its
 * TutorialRaycaster at that button, and SetEffect draws a highlight at the mask. Saving is
 * suppressed until the sequence nears its end, then one save is written. Masks and effects are all
 * scaled by a factor taken from the screen aspect.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UniRx;
using LansaNo.App;
using LansaNo.App.View;
using LansaNo.Core;
using LansaNo.Core.UI;
using LansaNo.Ad;

namespace LansaNo.App.Tutorial
{
    public class TutorialManager : Singleton<TutorialManager>
    {
        [SerializeField] private DataGame _DataGame;
        [SerializeField] private GameObject _Black;
        [SerializeField] private GameObject _CircleMask;
        [SerializeField] private GameObject _BoxMask;
        [SerializeField] private GameObject _BoxView;
        [SerializeField] private GameObject _Canvas;
        [SerializeField] private GameObject _BtnEffect;
        [SerializeField] private GameObject _BtnEffect2;
        /// <summary>
        /// Indexed by the integer value of EffectType, so entries must follow the enum order:
        /// CustomButton at 0, CommonButton at 1, LongButton at 2, LightA at 3, LightB at 4.
        /// </summary>
        [SerializeField] private Sprite[] _SpriteEffect;

        /// <summary>
        /// Filled once in Start from the object tagged CanvasUI; WaitUIEnable searches only this
        /// list.
        /// </summary>
        private List<UIBase> _ListUI;
        /// <summary>
        /// Stays 1 unless AdUtility reports a vertically long screen; it multiplies every mask and
        /// effect scale.
        /// </summary>
        private float _ScaleVertical = 1f;

        /// <summary>
        /// None is -1 so the remaining values start at 0 and line up with _SpriteEffect indices.
        /// </summary>
        private enum EffectType { None = -1, CustomButton, CommonButton, LongButton, LightA, LightB, Emphasis }

        public static bool IsTutorial { get; set; }

        void Start()
        {
            _ListUI = GameObject.FindWithTag("CanvasUI").GetComponentsInChildren<UIBase>()?.ToList();
            // The coroutine runs synchronously up to its first yield, which waits for GameOver
            // before any mask is placed, so _ScaleVertical is already set below by the time
            // SetCircle or SetBox reads it.
            StartCoroutine(StartTutorial());

            if (AdUtility.IsVerticallyLong())
            {
                _ScaleVertical = AdUtility.ScalingAspect();
            }

            Analytics.StartTutorial();
        }

        /// <summary>
        /// Polls once per frame until some collected panel of type T has IsShow equal to the
        /// requested value. With several T panels, one match is enough. If the list holds no T, the
        /// loop does not end.
        /// </summary>
        private IEnumerator WaitUIEnable<T>(bool enabled)
        {
            while (!_ListUI.Where(x => x is T).Any(x => x.IsShow == enabled))
            {
                yield return null;
            }
        }

        private IEnumerator StartTutorial()
        {
            var save = SaveManager.Instance;
            // The flag stays set for the whole guided part and is cleared just before the explicit
            // Save near the end.
            save.IsIgnoreSave = true;

            var weaponNo = save.Game.EquipWeaponNo[0];
            // Weapon in the first equipped slot; its level is polled later to detect that the
            // player upgraded it to 10.
            var weapon = save.Game.WeaponList.FirstOrDefault(x => x.No == weaponNo);

            var game = Singleton<GameController>.Instance;
            var ui = UIManager.Instance;
            var textNo = 1;

            var weaponGauge = GameObject.FindGameObjectsWithTag("Tutorial/Hud/WeaponGauge").ToList();
            // Weapon gauges stay hidden during the first round and are shown again after the first
            // retry.
            weaponGauge.ForEach(x => x.SetActive(false));

            IsTutorial = true;

            yield return game.StreamStatus.Where(x => x == GameStatus.GameOver).First().ToYieldInstruction();
            // The bonus is calculated once the first round ends, before the result screen appears.
            game.CalcTutorialBonus();

            yield return ui.StreamEvent.Where(x => x == UIEvent.Result).First().ToYieldInstruction();

            // Overlay active with its sprite hidden, so the screen is not dimmed while the result
            // screen settles.
            SetBlack(true);

            yield return new WaitForSeconds(3f);

            SetBlack(true);

            var go = GameObject.FindWithTag("Tutorial/Result/Custom");

            // Dimmed overlay plus a circle of radius 1.7 over the Custom button; the sequence
            // continues only once an Enhancement panel reports shown.
            SetBlack(true, true);
            SetCircle(true, go, 1.7f, effectType: EffectType.CustomButton);

            yield return WaitUIEnable<Enhancement>(true);

            SetBlack(true);
            SetCircle(false);

            yield return new WaitForSeconds(1f);

            SetBlack(true);
            yield return new WaitForSeconds(0.3f);

            go = GameObject.FindWithTag("Tutorial/Enhancement/Enhancement");

            SetBlack(true, true);
            // A 9 by 2 box over the enhance button; the loop below holds here frame by frame until
            // the weapon reaches level 10.
            SetBox(true, go, new Vector2(9f, 2f), EffectType.LongButton);

            while (weapon.Lv < 10)
            {
                yield return null;
            }

            SetBlack(true);
            SetBox(false);
            SetBoxView(false);

            yield return new WaitForSeconds(0.3f);

            go = GameObject.FindWithTag("Tutorial/Enhancement/Back");

            SetBlack(true, true);
            SetBox(true, go, new Vector2(4f, 2f), EffectType.CommonButton);

            yield return WaitUIEnable<Enhancement>(false);

            SetBox(false);

            yield return new WaitForSeconds(0.3f);

            go = GameObject.FindWithTag("Tutorial/Result/Retry");

            SetBlack(true, true);
            SetCircle(true, go, 2.28f, effectType: EffectType.CustomButton, effectScale: new Vector2(1.35f, 1.35f));

            // Pressing Retry moves the game to Init; only then are the masks removed.
            yield return game.StreamStatus.Where(x => x == GameStatus.Init).First().ToYieldInstruction();

            SetCircle(false);
            SetBlack(false);
            SetBox(false);

            yield return WaitUIEnable<Result>(false);

            SetBlack(true);

            // The overlay is active only around this event, so it is raised while the game is told
            // to wait for a tap.
            game.SendEvent(GameEvent.WaitTap);

            SetBlack(false);

            weaponGauge.ForEach(x => x.SetActive(true));

            var atk = GameObject.FindWithTag("CountDown");
            // While the countdown value is below 5, each emitted value forces the gauge full. If
            // no CountDown object or component exists, the subscription is null and the gauge must
            // fill on its own.
            var disposable = atk?.GetComponent<IObservablePropFloat>()?.OnStreamPropFloat()
                .Where(x => x < 5f).Subscribe(x => game.WeaponGauge = 1f);

            yield return game.StreamWeaponGauge.Where(x => x >= 1f).First().ToYieldInstruction();

            // Game time is frozen while the player is shown the special attack. No WaitForSeconds
            // runs until time scale is restored, since scaled waits would stall at 0.
            Time.timeScale = 0f;
            disposable?.Dispose();
            disposable = null;

            SoundManager.Instance.PauseBgm();
            SetBlack(true);
            go = weaponGauge.First(x => x.GetComponent<Button>() != null);

            var wgfull = GameObject.FindGameObjectWithTag("Tutorial/Hud/WeaponGaugeFull");

            SetBlack(true, true);
            // The full-gauge sprite replaces the button image as both the mask shape and the
            // Emphasis effect sprite.
            SetCircle(true, go, 1.28f, wgfull.GetImage().sprite, EffectType.Emphasis);

            // Applied after SetCircle has positioned both objects, so they sit above the button by
            // 1.28 scaled units; with a factor of 1.2 that is 1.536.
            _CircleMask.transform.AddPositionY(1.28f * _ScaleVertical);
            _BtnEffect2.transform.AddPositionY(1.28f * _ScaleVertical);

            yield return game.StreamEvent.Where(x => x == GameEvent.SpecialAttack).First().ToYieldInstruction();

            Time.timeScale = 1f;
            SetBlack(false);
            SetCircle(false);

            SoundManager.Instance.ResumeBgm();

            yield return ui.StreamEvent.Where(x => x == UIEvent.Result).First().ToYieldInstruction();

            SetBlack(true);

            yield return new WaitForSeconds(3f);

            SetBlack(true);

            go = GameObject.FindWithTag("Tutorial/Result/Gacha");
            SetBlack(true, true);
            SetCircle(true, go, 1.7f, effectType: EffectType.CustomButton);

            yield return WaitUIEnable<Gacha>(true);

            SetBlack(true);
            SetCircle(false);

            go = GameObject.FindWithTag("Tutorial/Gacha/Gacha");
            SetBlack(true, true);
            // Radius 4.32 with EffectType.None: the spotlight shows, but SetEffect hides both
            // highlights.
            SetCircle(true, go, 4.32f, effectType: EffectType.None);

            // AddTo ties the yield instruction to this object's lifetime.
            yield return go.GetComponent<Button>().OnClickAsObservable().First()
                .ToYieldInstruction().AddTo(gameObject);

            SetBlack(true);
            SetCircle(false);

            yield return WaitUIEnable<WeaponDetails>(true);
            yield return new WaitForSeconds(2f);

            SetBlack(true);
            yield return new WaitForSeconds(0.3f);

            go = GameObject.FindWithTag("Tutorial/WeaponDetail/Back");

            SetBlack(true, true);
            SetBox(true, go, new Vector2(4f, 2f), EffectType.CommonButton);

            yield return WaitUIEnable<WeaponDetails>(false);

            SetBox(false);

            yield return new WaitForSeconds(0.3f);

            go = GameObject.FindWithTag("Tutorial/Gacha/Back");

            SetBlack(true, true);
            SetBox(true, go, new Vector2(4f, 2f), EffectType.CommonButton);

            yield return WaitUIEnable<Gacha>(false);

            SetBox(false);
            yield return new WaitForSeconds(0.3f);

            go = GameObject.FindWithTag("Tutorial/Result/Custom");

            SetBlack(true, true);
            SetCircle(true, go, 1.7f, effectType: EffectType.CustomButton);

            yield return WaitUIEnable<Enhancement>(true);
            SetBlack(true);
            SetCircle(false);
            yield return new WaitForSeconds(0.6f);

            go = GameObject.FindWithTag("Tutorial/Enhancement/Equipment");

            SetBlack(true, true);
            SetCircle(true, go, 0.9f, effectType: EffectType.CustomButton, effectScale: new Vector2(0.44f, 0.44f));
            yield return WaitUIEnable<Equipment>(true);

            SetBlack(true);
            SetCircle(false);

            go = GameObject.FindWithTag("Tutorial/Equipment/Slot2");

            SetBlack(true, true);
            SetBox(true, go, new Vector2(3.2f, 3.8f), EffectType.LightB);

            // If Slot2 has no Button, the null-conditional makes this yield null, which waits a
            // single frame instead of a click.
            yield return go.GetComponent<Button>()?.OnClickAsObservable().First()
                .ToYieldInstruction().AddTo(gameObject);

            SetBlack(true);
            yield return new WaitForSeconds(0.3f);

            go = GameObject.FindWithTag("Tutorial/Equipment/WeaponList");

            // Picks the first list child whose WeaponSelectItem is marked for the tutorial; if
            // none is, go remains the list object itself.
            for (int i = 0; i < go.transform.childCount; i++)
            {
                if (go.transform.GetChild(i).GetComponent<WeaponSelectItem>().IsTutorial)
                {
                    go = go.transform.GetChild(i).gameObject;
                    break;
                }
            }

            SetBlack(true, true);
            SetBox(true, go, new Vector2(10f, 6f), EffectType.LightA);

            // Must follow SetBox, which has just set the scale to _ScaleVertical; with a factor of
            // 1 the mask ends at 0.34 on every axis. The next SetBox call resets it.
            _BoxMask.transform.localScale *= 0.34f;

            yield return go.GetComponent<Button>()?.OnClickAsObservable().First()
                .ToYieldInstruction().AddTo(gameObject);

            SetBlack(true);
            yield return WaitUIEnable<WeaponDetails>(true);
            yield return new WaitForSeconds(0.3f);

            go = GameObject.FindWithTag("Tutorial/WeaponDetail/Equipment");

            SetBlack(true, true);
            SetBox(true, go, new Vector2(4f, 2f), EffectType.CommonButton);

            yield return WaitUIEnable<WeaponDetails>(false);

            SetBox(false);
            SetBlack(true);

            yield return new WaitForSeconds(0.3f);

            go = GameObject.FindWithTag("Tutorial/Equipment/Back");

            SetBlack(true, true);
            SetBox(true, go, new Vector2(4f, 2f), EffectType.CommonButton);

            yield return WaitUIEnable<Equipment>(false);

            SetBox(false);
            yield return new WaitForSeconds(0.3f);

            go = GameObject.FindWithTag("Tutorial/Enhancement/Back");

            SetBlack(true, true);
            SetBox(true, go, new Vector2(4f, 2f), EffectType.CommonButton);

            yield return WaitUIEnable<Enhancement>(false);

            SetBox(false);
            yield return new WaitForSeconds(0.3f);

            go = GameObject.FindWithTag("Tutorial/Result/Retry");

            SetBlack(true, true);
            SetCircle(true, go, 2.28f, effectType: EffectType.CustomButton, effectScale: new Vector2(1.35f, 1.35f));

            yield return game.StreamStatus.Where(x => x == GameStatus.Init).First().ToYieldInstruction();

            SetCircle(false);
            SetBlack(false);
            SetBox(false);

            yield return WaitUIEnable<Result>(false);

            SetBlack(true);
            game.SendEvent(GameEvent.WaitTap);
            SetBlack(false);

            yield return ui.StreamEvent.Where(x => x == UIEvent.Result).First().ToYieldInstruction();

            SetBlack(true);

            yield return new WaitForSeconds(1f);

            SetBlack(true);
            SetCircle(false);
            SetBlack(false);
            SetBox(false);

            // The flag is lowered and the save written before the Retry wait, so the game's state
            // is saved once the guided steps are done.
            IsTutorial = false;
            save.IsIgnoreSave = false;
            save.Save();

            yield return game.StreamStatus.Where(x => x == GameStatus.Retry).First().ToYieldInstruction();

            // Raised again only for the tap that starts the retried round, then lowered for good.
            IsTutorial = true;

            yield return WaitUIEnable<Result>(false);

            SetBlack(true);

            game.SendEvent(GameEvent.WaitTap);

            SetBlack(false);
            SetBlack(false);
            SetCircle(false);
            SetBox(false);

            IsTutorial = false;
            // The game is told the tutorial is over after all masks are hidden.
            game.SendEvent(GameEvent.TutorialFinished);
            Analytics.EndTutorial();
        }

        /// <summary>
        /// active shows or hides the overlay object; black controls only whether its sprite
        /// renders, so SetBlack(true) keeps the overlay present but transparent.
        /// </summary>
        private void SetBlack(bool active, bool black = false)
        {
            _Black.SetActive(active);
            _Black.GetSpriteRenderer().enabled = black;
        }

        /// <summary>
        /// The radius changes only when scale is given, and position, target and mask sprite only
        /// when btn is given, so SetCircle(false) hides the mask and clears effects without moving
        /// it. The cast to Vector2 drops the button's z, leaving the mask at z 0. The mask sprite
        /// is the sprite argument if given, otherwise the button's image.
        /// </summary>
        private void SetCircle(bool active, GameObject btn = null, float? scale = null, Sprite sprite = null,
            EffectType effectType = EffectType.None, Vector3? effectScale = null)
        {
            _CircleMask.SetActive(active);

            if (scale != null)
            {
                _CircleMask.GetComponent<SphereCollider>().radius = scale.Value;
            }

            if (btn != null)
            {
                _CircleMask.transform.position = (Vector2)btn.transform.position;
                _CircleMask.GetComponent<TutorialRaycaster>().TargetButton = btn.GetButton();
                _CircleMask.GetComponent<SpriteMask>().sprite = sprite ?? btn.GetButton().image.sprite;
                _CircleMask.transform.SetScaleX(_ScaleVertical);
                _CircleMask.transform.SetScaleY(_ScaleVertical);
            }

            // Uses the mask's current position even when btn is null; with EffectType.None only
            // the hiding in SetEffect takes place.
            SetEffect(effectType, _CircleMask.transform.position, effectScale, sprite ?? btn?.GetButton().image.sprite);
        }

        /// <summary>
        /// Works like SetCircle but sizes a BoxCollider; its transform scale is reset to
        /// _ScaleVertical on every placement.
        /// </summary>
        private void SetBox(bool active, GameObject btn = null, Vector2? scale = null, EffectType effectType = EffectType.None, Vector3? effectScale = null)
        {
            _BoxMask.SetActive(active);

            if (scale != null)
            {
                var size = _BoxMask.GetComponent<BoxCollider>().size;
                // Assigning a Vector2 converts it with z 0, so z is set back to 1 before the size
                // is applied; 9 by 2 becomes (9, 2, 1).
                size = scale.Value;
                size.z = 1f;

                _BoxMask.GetComponent<BoxCollider>().size = size;
            }

            if (btn != null)
            {
                _BoxMask.transform.position = (Vector2)btn.transform.position;
                _BoxMask.GetComponent<TutorialRaycaster>().TargetButton = btn.GetButton();
                _BoxMask.GetComponent<SpriteMask>().sprite = btn.GetButton().image.sprite;
                _BoxMask.transform.SetScaleX(_ScaleVertical);
                _BoxMask.transform.SetScaleY(_ScaleVertical);
            }

            SetEffect(effectType, _BoxMask.transform.position, effectScale, btn?.GetButton().image.sprite);
        }

        /// <summary>
        /// Both highlight objects are hidden first so at most one shows. Emphasis uses the second
        /// object with the caller's sprite; every other value except None uses the first object
        /// with the sprite at the enum's index, so LongButton takes _SpriteEffect[2]. A Vector2
        /// effectScale arrives with z 0: (1.35, 1.35) at factor 1.2 becomes (1.62, 1.62, 0).
        /// </summary>
        private void SetEffect(EffectType effectType, Vector3 pos, Vector3? scale, Sprite sprite)
        {
            _BtnEffect.SetActive(false);
            _BtnEffect2.SetActive(false);

            switch (effectType)
            {
                case EffectType.None:
                    break;
                case EffectType.Emphasis:
                    _BtnEffect2.SetActive(true);
                    _BtnEffect2.transform.position = pos;
                    _BtnEffect2.transform.localScale = scale.HasValue ? scale.Value : Vector3.one;
                    _BtnEffect2.transform.localScale *= _ScaleVertical;
                    _BtnEffect2.GetComponentInChildren<SpriteRenderer>().sprite = sprite;
                    break;
                default:
                    _BtnEffect.SetActive(true);
                    _BtnEffect.transform.position = pos;
                    _BtnEffect.transform.localScale = scale.HasValue ? scale.Value : Vector3.one;
                    _BtnEffect.transform.localScale *= _ScaleVertical;
                    _BtnEffect.GetSpriteRenderer().sprite = _SpriteEffect[(int)effectType];
                    break;
            }
        }

        /// <summary>
        /// Position and scale change only when given; z scale is forced to 1 after a scale is
        /// applied.
        /// </summary>
        private void SetBoxView(bool active, Vector2? pos = null, Vector2? scale = null)
        {
            _BoxView.SetActive(active);

            if (pos != null)
            {
                _BoxView.transform.position = pos.Value;
            }

            if (scale != null)
            {
                _BoxView.transform.localScale = scale.Value;
                _BoxView.transform.SetScaleZ(1f);
            }
        }

        /// <summary>
        /// Shows numbered tutorial lines with a typing animation and advances on touch release.
        /// Releasing while a line is typing completes it; releasing after completion shows the next
        /// line or, after the last, fades the canvas over 0.5 seconds regardless of time scale and
        /// ends the loop.
        /// </summary>
        private IEnumerator PlayText(int textNo)
        {
            var texts = TextData.GetTutorial(textNo);
            var anim = _Canvas.GetComponentInChildren<TypefaceAnimator>();
            var text = _Canvas.GetComponentInChildren<Text>();
            var cg = _Canvas.GetComponent<CanvasGroup>();
            var isComplete = false;
            var index = 0;
            var isLoop = true;

            // These listeners are removed with RemoveAllListeners at the end, which clears every
            // listener on both events, not only these two.
            anim.onStart.AddListener(() => { isComplete = false; });
            anim.onComplete.AddListener(() => { isComplete = true; });

            UnityAction setText = () =>
            {
                text.text = texts[index++];
                // Typing speed is ten characters per second: a 30-character line animates for 3
                // seconds.
                anim.duration = text.text.Length / 10f;
                anim.Play();
            };

            for (int i = 0; i < texts.Count; i++)
            {
                if (texts[i].IndexOf("{0}") >= 0)
                {
                    // Any line containing {0} gets the tutorial coin amount from _DataGame
                    // substituted in place.
                    texts[i] = string.Format(texts[i], _DataGame.TutorialCoin);
                }
            }

            _Canvas.SetActive(true);
            cg.alpha = 1f;

            setText();

            // A press already held when the text appears is ignored on its release, so that
            // release does not skip the first line.
            bool isTapping = Input.GetMouseButtonDown(0) || Input.GetMouseButton(0);

            while (isLoop)
            {
                if (Input.GetMouseButtonUp(0))
                {
                    if (isTapping)
                    {
                        isTapping = false;
                    }
                    else if (isComplete)
                    {
                        if (index < texts.Count)
                        {
                            setText();
                        }
                        else
                        {
                            LeanTween.alphaCanvas(cg, 0f, 0.5f)
                                .setIgnoreTimeScale(true)
                                .setOnComplete(() =>
                                {
                                    // cancelAll stops every running LeanTween tween, not only this
                                    // fade.
                                    LeanTween.cancelAll();
                                    isLoop = false;
                                });
                        }
                    }
                    else
                    {
                        anim.progress = 1f;
                    }
                }

                yield return null;
            }

            anim.onStart.RemoveAllListeners();
            anim.onComplete.RemoveAllListeners();

            _Canvas.SetActive(false);
        }
    }
}
