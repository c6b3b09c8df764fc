/*
 * Shows the end-of-run tally: the score counts down, any bonus enemy coins count down and the
 * earned coins count up, after which the decide button opens the result screen. Start caches the
 * latest score and positive coin values from the game's streams and opens on the GameOver status,
 * unless a stage clear event is in progress, in which case opening waits for
 * StageClearEventFinished.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using LansaNo.Ad;
using LansaNo.Core;
using LansaNo.Core.UI;

namespace LansaNo.App.View
{
    public class GameOver : UIBase
    {
        [SerializeField]
        private Text _TextScore;
        [SerializeField]
        private Text _TextBonusEnemy;
        [SerializeField]
        private Text _TextCoin;
        [SerializeField]
        private Button _BtnDecide;
        public override bool IsEnableBg => false;

        void Start()
        {
            var game = Singleton<GameController>.Instance;
            var score = new CustomInteger(0);
            var coin = new CustomInteger(0);

            var Open = new UnityEngine.Events.UnityAction(() =>
            {
                OnOpen();

                _BtnDecide.interactable = false;
                _TextCoin.text = "0";
                // Tweens start after secAll (1 s): score falls to zero over 0.6 s, the bonus line
                // follows 0.4 s later, and coins rise over 1 s, ending at 2 s.
                _TextScore.text = score.ToUnit();

                // The bonus row's parent is hidden when there are no bonus coins.
                _TextBonusEnemy.transform.parent.gameObject.SetActive(game.BonusEnemyCoin > 0);
                if(game.BonusEnemyCoin > 0)
                {
                    _TextBonusEnemy.text = game.BonusEnemyCoin.ToUnit();
                }

                float secAll = 1;
                LeanTween.value(1,0,0.6f).setDelay(secAll).setOnUpdate(rate => 
                {
                    _TextScore.text = $"{((score*rate).ToUnit())}";
                }).setOnComplete(() =>
                {
                    // Cached values are cleared once shown, so a later open without new stream
                    // values shows zero.
                    score = 0;
                });

                LeanTween.value(1,0,0.6f).setDelay(secAll + 0.4f).setOnUpdate(rate => 
                {
                    _TextBonusEnemy.text = $"{((game.BonusEnemyCoin*rate).ToUnit())}";
                });

                LeanTween.value(0,1,1).setDelay(secAll).setOnUpdate(rate => 
                {
                    _TextCoin.text = $"{((coin*rate).ToUnit())}";
                }).setOnComplete(() =>
                {
                    // Decide is enabled only once the coin count-up finishes.
                    _BtnDecide.interactable = true;
                    coin = 0;
                });
            });

            bool isEvent = false;
            game.StreamStatus.Where(s => s == GameStatus.GameOver)
            .Where(_ => !isEvent)
            .Subscribe(_ => Open());

            game.StreamScore.Subscribe(s => score = s);
            // Zero coin values are ignored, keeping the last positive amount.
            game.StreamCoin.Where(c => c > 0).Subscribe(c => coin = c);

            game.StreamEvent.Where(x => x == GameEvent.StageClear)
            .Subscribe(_ => isEvent = true);
            game.StreamEvent.Where(x => x == GameEvent.StageClearEventFinished)
            .Subscribe(_ => 
            {
                isEvent = false;
                Open();
            });
        }

        public override void OnDecide()
        {
            // Cancels every LeanTween, not only this screen's, so the count tweens stop writing to
            // the texts.
            LeanTween.cancelAll();
            base.OnDecide();
            UIManager.Instance.Show("Result",null);
        }

        /// <summary>
        /// Left empty so no open sound plays.
        /// </summary>
        protected override void PlaySeOpen()
        {
        }
    }
}
