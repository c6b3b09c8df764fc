/*
 * Moves a boss marker along the stage progress slider and tweens the slider to the current phase.
 * It reacts only to GameController phase data listing at least two boss indices, using the second
 * as the full length of the gauge.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using LansaNo.Ad;
using LansaNo.Core;

namespace LansaNo.App.View
{
    public class PhaseGauge : MonoBehaviour
    {
        /// <summary>
        /// Phase positions pushed by the game; index 1 of BossPhaseIndex marks the gauge's end.
        /// </summary>
        public class Data
        {
            public List<int> BossPhaseIndex {get; set;} = new List<int>();
            public int CurrentPhaseIndex {get;set;}
        }

        [SerializeField]
        private RectTransform _GaugeAll;
        [SerializeField]
        private RectTransform _ImageBoss1;
        private void Start()
        {
            var gauge = GetComponent<Slider>();
            
            int uniqueid = -1;

            // The marker's starting x serves as a margin at both ends of the gauge.
            float bias = _ImageBoss1.anchoredPosition.x;
            Singleton<GameController>.Instance.StreamPhaseGauge.Where(data => data.BossPhaseIndex.Count >= 2)
            .Subscribe(data => 
            {
                float wide = (_GaugeAll.sizeDelta.x - bias * 2);
                
                int all = data.BossPhaseIndex[1];
                // Gauge width 600 and margin 20 give wide 560; with boss indices [5, 10] the
                // marker sits at 560 / 10 * 5 + 20 = 300.
                float x1 = wide / all * data.BossPhaseIndex[0] + bias;
                _ImageBoss1.SetAnchoredPositionX(x1);
                _ImageBoss1.gameObject.SetActive(true);
                
                // The float cast avoids integer division: phase 3 of 10 gives 0.3.
                float value = (float)data.CurrentPhaseIndex / data.BossPhaseIndex[1];
                // The running tween is cancelled so a quick update starts from where the bar is
                // instead of two tweens competing; uniqueid holds -1 before any tween exists.
                LeanTween.cancel(uniqueid);
                uniqueid = LeanTween.value(gauge.value,value,0.5f).setOnUpdate((float v) =>
                {
                    gauge.value = v;
                }).uniqueId;
            });
        }
    }
}
