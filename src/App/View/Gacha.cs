/*
 * Runs the weapon draw screen. It prices each draw, takes a ticket or coins, picks a weapon by
 * weighted rarity, plays a timed reveal and then shows the result popup. Start wires everything as
 * closures over shared locals (cost, ticket, maxLv, isAnim), so the click handler, the refresh
 * logic and the per-frame reveal all read the same values. A click sets isAnim, pays, records any
 * new weapon and installs a three-stage routine in _Update, which Update runs each frame. That
 * routine saves progress and opens WeaponDetails, whose close callback refunds duplicates,
 * reprices the next draw and raises ShowGacha so the button is refreshed.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using LansaNo.Ad;
using LansaNo.Core;
using LansaNo.Core.UI;
using LansaNo.Utility;

namespace LansaNo.App.View
{
    public class Gacha : UIBase, IPreview
    {
        /// <summary>
        /// Seconds the reveal particles stay up, counted from when the Play animation passes 60%,
        /// before the result popup opens.
        /// </summary>
        private const float EffectShowSec = 1.5f;

        public override bool IsEnableBg => false;
        protected override string HeaderTextId => "Text_Gacha";
        [SerializeField]
        private DataGacha _DataGacha;
        [SerializeField]
        private Button _BtnGacha;
        /// <summary>
        /// Tint given to every button state when neither a ticket nor enough coins is held; the
        /// button itself stays interactable, and the click filter is what blocks the draw.
        /// </summary>
        readonly Color DisableColor = new Color(0.6f, 0.6f, 0.6f);
        [SerializeField]
        private Animator _Anim;
        [SerializeField]
        private GameObject _Effect;
        [SerializeField]
        private Text _TextCost;
        [SerializeField]
        private Text _TextTicket;
        [SerializeField]
        private GameObject _Cost;
        [SerializeField]
        private GameObject _Ticket;
        [SerializeField]
        private Button _BtnGoodsList;
        [SerializeField]
        private GameObject _EffectParticle1;
        [SerializeField]
        private GameObject _EffectParticle2;
        [SerializeField]
        private GameObject _EffectParticle3;

        private void Start()
        {
            var save = SaveManager.Instance;
            var game = Singleton<GameController>.Instance;
            var ui = UIManager.Instance;

            // Taken once at Start, so every draw picks from this list, while the goods list
            // re-reads the valid weapons on each click.
            var weaponList = WeaponManager.GetValidWeaponData();
            var canvasGroup = GetComponentInChildren<CanvasGroup>(true);

            // Price of the next draw, recomputed by updateCost; RefreshButton, the click filter
            // and the duplicate refund all read it.
            var cost = new CustomInteger(0);
            // Highest level among owned weapons, kept current by StreamWeaponList; a newly drawn
            // weapon starts at this level.
            ulong maxLv = 1;
            // True from the click until the reveal routine finishes; it drops further clicks and
            // freezes RefreshButton so the button look does not change mid-animation.
            bool isAnim = false;

            int ticket = 0;

            // A ticket draw always consumes exactly one ticket, so this label is set once.
            _TextTicket.text = $" 1{TextData.Get("Text_Gacha_Ticket_Unit")}";
            ui.StreamGachaTicket.Subscribe(x => ticket = x);

            var RefreshButton = new UnityEngine.Events.UnityAction(() =>
            {
                if(isAnim)return;

                // Affordable means holding any ticket, or coins at least the current cost; tickets
                // take priority, so the cost panel is hidden whenever one is held.
                bool b = ticket > 0 || game.TotalCoin >= cost;
                var colors = _BtnGacha.colors;
                colors.normalColor = b ? Color.white : DisableColor;
                colors.highlightedColor = b ? Color.white : DisableColor;
                colors.pressedColor = b ? Color.white : DisableColor;
                colors.disabledColor = b ? Color.white :DisableColor;
                _BtnGacha.colors = colors;

                // The idle effect doubles as an affordability cue.
                _Effect.SetActive(b);
                _Cost.SetActive(ticket <= 0);
                _Ticket.SetActive(ticket > 0);
            });

            var updateCost = new UnityEngine.Events.UnityAction(() =>
            {
                // The first draw is free; later draws cost (GachaCount - 1)^CostN * CostA + CostC.
                // With CostN 2, CostA 10 and CostC 100, the third draw (GachaCount 2) costs
                // 1*10+100 = 110 and the fourth costs 4*10+100 = 140.
                if(save.Game.GachaCount == 0)
                {
                    cost = 0;
                }
                else
                {
                    var num = CustomInteger.Pow(save.Game.GachaCount - 1, _DataGacha.CostN);
                    cost = num * _DataGacha.CostA + _DataGacha.CostC;
                }

                _TextCost.text = $"{cost.ToUnit()}";
            });
            // Run once so cost and its label are set before the first refresh.
            updateCost();

            // Clicks are throttled, then dropped while the screen is hidden, while a reveal is
            // running, or when the draw can no longer be paid for.
            _BtnGacha.OnClickAsObservable().ThrottleFirst(System.TimeSpan.FromSeconds(Utility.Utility.ClickInterval))
                .Where(_ => IsShow)
            .Where(_ => !isAnim)
            .Where(_ => ticket > 0 || game.TotalCoin >= cost)
            .Subscribe(_ =>
            {
                isAnim = true;

                // A held ticket is spent in place of coins.
                if(ticket > 0)
                {
                    ui.AddGachaTicket(-1);
                }
                else
                {
                    game.TotalCoin -= cost;
                }

                // GachaCount is not yet incremented here; that happens and is saved in stage 2 of
                // the reveal.
                var result = Get(weaponList);

                var saveWeapon = save.GetWeaponData(result.No);
                var viewType = WeaponDetails.ShowType.GachaAcquired;
                // No saved entry means a new weapon: it joins the save at the current maxLv and
                // the game's weapon list is reapplied. An owned weapon is shown as a duplicate
                // instead.
                if(saveWeapon == null)
                {
                    saveWeapon = new SaveManager.WeaponData()
                    {
                        No = result.No,
                        Lv = maxLv
                    };
                    save.Game.WeaponList.Add(saveWeapon);
                    game.ApplyWeaponList();
                    viewType = WeaponDetails.ShowType.GachaGet;
                }
                
                var parameter = WeaponManager.GetWeaponData(saveWeapon.No, saveWeapon.Lv);
                // A duplicate pays back cost * SaleRate; NextCost carries it as a negative value
                // into the details parameter, and the coins are credited only when the popup
                // closes.
                var sale = cost * _DataGacha.SaleRate;
                if(viewType == WeaponDetails.ShowType.GachaAcquired)
                {
                    parameter.NextCost = -sale;
                }
                
                // Input on the whole screen stays blocked until the result popup closes.
                canvasGroup.interactable = false;
                _Anim.SetBool("IsPlay", true);
                _Effect.SetActive(false);

                int rNo = 0;
                float timer = 0;

                // Per-frame reveal routine: rNo is the stage and timer counts time in stage 1.
                _Update = () =>
                {
                    switch (rNo)
                    {
                        case 0:
                            // Stage 0 waits until the Animator's base layer is in the Play state
                            // and at least 60% through it, then starts two particle effects.
                            var info = _Anim.GetCurrentAnimatorStateInfo(0);
                            if (info.IsName("Play") && info.normalizedTime >= 0.6f)
                            {
                                rNo++;
                                _EffectParticle2.SetActive(true);
                                _EffectParticle3.SetActive(true);
                            }
                            break;
                        case 1:
                            // Stage 1 holds the particles for EffectShowSec seconds.
                            timer += Time.deltaTime;
                            if(timer >= EffectShowSec)
                            {
                                rNo++;
                            }
                            break;
                        case 2:
                            // Stage 2 runs once: it replaces itself first so later frames do
                            // nothing, then ends the animation and saves the spent coins and the
                            // new draw count before opening the popup.
                            _Update = Utility.Utility.Nothing;
                            isAnim = false;
                            _StreamActivated.OnNext(true);
                            _Anim.SetBool("IsPlay", false);
                            _EffectParticle1.SetActive(true);
                            save.Game.Coin = game.TotalCoin;
                            save.Game.GachaCount++;
                            save.Save();
                            ui.Show("WeaponDetails",new PopupParam{ArgmentObject = new WeaponDetails.WeaponDetailsParam{Parameter = parameter, ShowType = viewType, Parent = transform}}).SetClose(()=>
                            {
                                // On close, a duplicate's refund is added and saved; then controls
                                // and effects are reset, the price for the new GachaCount is
                                // computed and ShowGacha triggers RefreshButton and the header.
                                if(viewType == WeaponDetails.ShowType.GachaAcquired)
                                {
                                    game.TotalCoin += sale;
                                    save.Game.Coin = game.TotalCoin;
                                    save.Save();
                                }

                                canvasGroup.interactable = true;
                                _StreamActivated.OnNext(false);
                                _Effect.SetActive(true);
                                _EffectParticle1.SetActive(false);
                                _EffectParticle2.SetActive(false);
                                _EffectParticle3.SetActive(false);
                                updateCost();
                                ui.SendEvent(UIEvent.ShowGacha);
                            });
                            SoundManager.Instance.PlaySe(SoundManager.Se.GachaResult);

                            // Checked after the increment, so the free first draw is not reported.
                            if(save.Game.GachaCount > 1)
                            {
                                Analytics.SendEvent("Gacha", "Count", 1);
                            }
                            break;
                            
                    }
                };
                

                SoundManager.Instance.PlaySe(SoundManager.Se.GachaPush);
            });

            game.StreamWeaponList.Subscribe(list => 
            {
                // Recomputes maxLv and the button look whenever the owned weapon list changes.
                maxLv = list.Max(x => x.Lv);
                RefreshButton();
            });

            _BtnGoodsList.OnClickAsObservable().ThrottleFirst(System.TimeSpan.FromSeconds(Utility.Utility.ClickInterval))
            .Subscribe(_ => 
            {
                var comment = TextData.Get("Text_Gacha_Goods_Comment");
                // The template uses index 2 for SSR, 1 for SR and 0 for R, the same index order
                // that Get casts to Rarity.
                comment = comment.Replace("{ssr}",$"{_DataGacha.Probability[2]}");
                comment = comment.Replace("{sr}",$"{_DataGacha.Probability[1]}");
                comment = comment.Replace("{r}",$"{_DataGacha.Probability[0]}");

                var validList = WeaponManager.GetValidWeaponData();
                var str = new StringBuilder();
                // Each matching weapon name is followed by a newline; a rarity with no weapons
                // replaces its placeholder with nothing.
                validList.Where(x => x.Rarity == Rarity.SSR).ToList().ForEach(x => str.Append($"{x.WeaponName}\n"));
                comment = comment.Replace("{weapon_ssr}", str.ToString());

                str.Clear();
                validList.Where(x => x.Rarity == Rarity.SR).ToList().ForEach(x => str.Append($"{x.WeaponName}\n"));
                comment = comment.Replace("{weapon_sr}", str.ToString());
                
                str.Clear();
                validList.Where(x => x.Rarity == Rarity.R).ToList().ForEach(x => str.Append($"{x.WeaponName}\n"));
                comment = comment.Replace("{weapon_r}", str.ToString());

                ui.Show("MessagePopup",new PopupParam
                {
                    ArgmentObject = new MessagePopup.PopupParam
                    {
                        Title = TextData.Get("Text_Gacha_Goods_Title"),
                        Comment = comment
                    }
                });

                PlaySeDecide();
            });

            // Coin changes and the ShowGacha event both re-evaluate affordability.
            game.StreamTotalCoin.Subscribe(_ => RefreshButton());

            ui.StreamEvent.Where(x => x == UIEvent.ShowGacha)
            .Subscribe(_ => RefreshButton());
            
            // On tall screens the first two particle effects are scaled by the ad layout's aspect
            // factor.
            if(AdUtility.IsVerticallyLong())
            {
                var scale = AdUtility.ScalingAspect();
                _EffectParticle1.transform.localScale = Vector3.one * scale;
                _EffectParticle2.transform.localScale = Vector3.one * scale;
            }
        }

        private void Update()
        {
            // Runs whatever routine _Update holds; it is Nothing except during a reveal.
            _Update();
        }

        UnityEngine.Events.UnityAction _Update = Utility.Utility.Nothing;
        /// <summary>
        /// Emits true when the result popup is about to open and false after it closes.
        /// </summary>
        private readonly Subject<bool> _StreamActivated = new Subject<bool>();
        public System.IObservable<bool> OnActivated()
        {
            return _StreamActivated;
        }

        /// <summary>
        /// Until the tutorial weapon is owned, that weapon is returned outright; after that a
        /// rarity is picked by weight and then a weapon of that rarity uniformly.
        /// </summary>
        private WeaponData Get(List<WeaponData> weaponList)
        {
            var save = SaveManager.Instance;
            if (!save.Game.WeaponList.Any(x => x.No == TutorialWeapon.GachaFirstWeaponNo))
            {
                return weaponList.FirstOrDefault(x => x.No == TutorialWeapon.GachaFirstWeaponNo);
            }

            var probability = _DataGacha.Probability;
            var total = probability.ToList().Sum();
            // The int overload of Random.Range excludes the upper bound, so lot lies in [0,
            // total). Walking the running sum with weights {70, 25, 5} and lot 80: 80 is not below
            // 70 but is below 95, so index 1 is chosen.
            var lot = Random.Range(0, total);
            int lotTotal = 0;
            // Kept if the loop finds no index.
            var rarity = Rarity.R;
            for (int i = 0; i < probability.Length; i++)
            {
                lotTotal += probability[i];
                if (lot < lotTotal)
                {
                    rarity = (Rarity)i;
                    break;
                }
            }
            
            var select = weaponList.Where(x => x.Rarity == rarity).ToList();
            
            // Uniform pick among weapons of the chosen rarity, again with an exclusive upper
            // bound.
            return select[Random.Range(0, select.Count)];
        }

        public override void OnOpen()
        {
            base.OnOpen();
            // Raising ShowGacha refreshes this screen's button and switches the header to the
            // ticket or coin display.
            UIManager.Instance.SendEvent(UIEvent.ShowGacha);
            PlaySeDecide();
            AdBanner.Show();
            AdRectangle.Hide();
        }
        public override void OnClose()
        {
            base.OnClose();
            // Closing returns the header to coins, sends ReturnResult, and swaps the banner back
            // for the rectangle ad.
            UIManager.Instance.SendEvent(UIEvent.HideGacha);
            UIManager.Instance.SendEvent(UIEvent.ReturnResult);
            AdBanner.Hide();
            AdRectangle.Show();
        }
    }
}
