/*
 * Runs a stage's scripted text and cutscenes: Start subscribes to the game, UI and phase-gauge
 * streams, and each trigger starts a coroutine. On game initialisation the code picks one of three
 * paths: a pending scenario cutscene, the stage-opening text, or catch-up text for phases newly
 * reached. On stage clear it fades, shows the clear text, plays an ending cutscene if one exists
 * and saves the advanced progress, while the UI result event runs the retry text. Phase progress
 * is shared through _PhaseNo, which the gauge stream only raises, and _PhaseInfo, whose boss phase
 * indices decide which boss texts play. Cutscenes load the ScenarioEvent scene additively and wait
 * for the first ScenarioFinished game event before unloading it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UniRx;
using LansaNo.Core;
using LansaNo.Utility;
using LansaNo.App.View;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using LansaNo.App.Scenario;
using LansaNo.App.Tutorial;


namespace LansaNo.App
{
    public class Eventer : MonoBehaviour
    {
        /// <summary>
        /// Scenario text ids, passed to TextData.GetScenario through ToString; the Phase_N_ entries
        /// are templates whose _N_ is replaced by a phase number.
        /// </summary>
        public enum EventType
        {
            Start,
            Clear,
            Boss1_Encounter_Retry,
            Boss1_Encounter_Start,
            Boss1_Kill_Retry,
            Boss1_Kill_Start,
            Boss2_Encounter_Retry,
            Boss2_Encounter_Start,
            Phase_N__Retry,
            Phase_N__Start,
        }

        public List<string> TextEventData { get; set; }

        bool _IsNext;
        /// <summary>
        /// One-based highest phase reached, seeded from saved progress and only raised by the gauge
        /// stream.
        /// </summary>
        int _PhaseNo;
        /// <summary>
        /// Latest gauge data with at least two boss phases, read by EventStart and EventResult for
        /// the boss phase indices.
        /// </summary>
        PhaseGauge.Data _PhaseInfo;
        #region Event

        void Start()
        {
            SaveManager save = SaveManager.Instance;
            var streamStatus = Singleton<GameController>.Instance.StreamStatus;
            var streamEvent = Singleton<GameController>.Instance.StreamEvent;
            // Only the Result UI event is kept from the UI stream.
            var streamUIEvent = UIManager.Instance.StreamEvent.Where(x => x == UIEvent.Result);
            var streamPhaseGauge = Singleton<GameController>.Instance.StreamPhaseGauge;

            _PhaseNo = save.Game.ProgressPhaseNo;
            // Runs one frame after the Init status and never while the tutorial is active.
            streamStatus
                .Where(s => s == GameStatus.Init)
                .Where(_ => !TutorialManager.IsTutorial)
                .DelayFrame(1)
                .Subscribe(_ =>
                {
                    // A positive EventNo marks a pending cutscene; if no Scenario cutscene exists
                    // for it, the number is cleared and the opening text runs instead.
                    if(save.Game.ScenarioFlag.EventNo > 0)
                    {
                        if(ScenarioEvent.IsExistScenario(save.Game.ScenarioFlag.EventNo, "Scenario"))
                        {
                            StartCoroutine(EventScenarioEvent());
                        }
                        else
                        {
                            StartCoroutine(EventStageStart());
                            save.Game.ScenarioFlag.EventNo = 0;
                        }
                    }
                    else
                    {
                        // PhaseNo 1 means the stage-opening text has not played yet;
                        // EventStageStart moves it to 2, so later starts take the EventStart path.
                        if(save.Game.ScenarioFlag.PhaseNo == 1)
                        {
                            StartCoroutine(EventStageStart());
                        }
                        else
                        {
                            StartCoroutine(EventStart());
                        }
                    }
                });
            streamEvent
                .Where(e => e == GameEvent.StageClear)
                .Subscribe(_ =>
                {
                    StartCoroutine(EventStageClear());
                });
            streamUIEvent
                .Subscribe(_ =>
                {
                    StartCoroutine(EventResult());
                });
            streamPhaseGauge
                .Where(x => x.BossPhaseIndex.Count >= 2)
                .Subscribe(x =>
                {
                    _PhaseInfo = x;
                    // Gauge indices are zero-based, so CurrentPhaseIndex 3 gives phase 4; Max
                    // keeps _PhaseNo from dropping if a lower index arrives.
                    _PhaseNo = Mathf.Max(_PhaseNo, x.CurrentPhaseIndex + 1);
                });

            //initialize
            {
                // A first play loads the tutorial scene on top of this one, and the
                // TutorialFinished subscription below unloads it.
                if(save.Game.PlayCount == 0)
                {
                    SceneManager.LoadScene("Tutorial", LoadSceneMode.Additive);
                }
            }

            streamEvent
                .Where(x => x == GameEvent.TutorialFinished)
                .Subscribe(_ =>
                {
                    SceneManager.UnloadSceneAsync("Tutorial");
                });
        }

        #endregion

        IEnumerator WaitEventText(Param2<List<string>, string> param)
        {
            yield break;
        }

        IEnumerator EventStageStart()
        {
            SaveManager save = SaveManager.Instance;
            var round = save.Game.ScenarioFlag.Round;
            var stageNo = save.Game.ScenarioFlag.StageNo;
            
            var param = TextData.GetScenario(stageNo, round, EventType.Start.ToString());
            yield return WaitEventText(param);
            Singleton<GameController>.Instance.SendEvent(GameEvent.WaitTap);
            save.Game.ScenarioFlag.PhaseNo = 2;
        }

        IEnumerator EventScenarioEvent()
        {
            SaveManager save = SaveManager.Instance;
            // The mask is saved and set to 0 so the main camera renders nothing while the cutscene
            // scene shows; it is restored after the cutscene ends.
            var cullingMask = Camera.main.cullingMask;
            ScenarioEvent.EventNo = save.Game.ScenarioFlag.EventNo;
            ScenarioEvent.EventPrefix = "Scenario";
            Camera.main.cullingMask = 0;
            SceneManager.LoadScene("ScenarioEvent", LoadSceneMode.Additive);
            // Waits for only the first ScenarioFinished event after the scene is loaded.
            yield return Singleton<GameController>.Instance.StreamEvent.Where(x => x == GameEvent.ScenarioFinished).First().ToYieldInstruction();
            SceneManager.UnloadSceneAsync("ScenarioEvent");
            Camera.main.cullingMask = cullingMask;
            Singleton<FadeManager>.Instance.BlackIn(1);

            // Cleared after the cutscene so the Init branch does not pick it up again, then the
            // opening text follows.
            save.Game.ScenarioFlag.EventNo = 0;

            StartCoroutine(EventStageStart());
            yield break;
        }

        IEnumerator EventStageClear()
        {
            SaveManager save = SaveManager.Instance;
            var round = save.Game.ScenarioFlag.Round;
            var stageNo = save.Game.ScenarioFlag.StageNo;
            var param = TextData.GetScenario(stageNo, round, EventType.Clear.ToString());

            // The white fade-out covers the switch to GameOver status and the ad swap before
            // fading back in.
            Singleton<FadeManager>.Instance.WhiteOut(1);
            yield return new WaitForSeconds(1);
            Singleton<GameController>.Instance.SendStatus(GameStatus.GameOver);

            LansaNo.Ad.AdBanner.Show();
            LansaNo.Ad.AdRectangle.Hide();

            yield return new WaitForSeconds(0.5f);
            Singleton<FadeManager>.Instance.WhiteIn(1);
            yield return new WaitForSeconds(1);

            yield return WaitEventText(param);

            // An ending cutscene is looked up by stage number under the Ending prefix, unlike
            // Scenario cutscenes, which are keyed by EventNo.
            if(ScenarioEvent.IsExistScenario(stageNo, "Ending"))
            {
                yield return  EventEnding();
            }

            Singleton<GameController>.Instance.SendEvent(GameEvent.StageClearEventFinished);
            LansaNo.Ad.AdBanner.Hide();
            LansaNo.Ad.AdRectangle.Show();
            

            // Copies saved progress into the scenario flags with the round moved one ahead, saves,
            // and resets _PhaseNo to the saved phase so the next stage's phase checks start from
            // there.
            save.Game.ScenarioFlag.Round = save.Game.ProgressRound + 1;
            save.Game.ScenarioFlag.StageNo = save.Game.ProgressStageNo;
            save.Game.ScenarioFlag.PhaseNo = save.Game.ProgressPhaseNo;
            save.Save();

            _PhaseNo = save.Game.ProgressPhaseNo;
        }

        
        IEnumerator EventEnding()
        {
            SaveManager save = SaveManager.Instance;
            Singleton<FadeManager>.Instance.BlackOut(1);
            yield return new WaitForSeconds(1);
            var cullingMask = Camera.main.cullingMask;
            ScenarioEvent.EventNo = save.Game.ScenarioFlag.StageNo;
            ScenarioEvent.EventPrefix = "Ending";

            Camera.main.cullingMask = 0;

            Singleton<FadeManager>.Instance.BlackIn(0.5f);
            SceneManager.LoadScene("ScenarioEvent", LoadSceneMode.Additive);
            yield return Singleton<GameController>.Instance.StreamEvent.Where(x => x == GameEvent.ScenarioFinished).First().ToYieldInstruction();
            Debug.Log("Here");
            try{
                SceneManager.UnloadSceneAsync("ScenarioEvent");
            }catch{
                
            }

            
            // Restores the mask captured before the ending scene was loaded.
            Camera.main.cullingMask = cullingMask;
            Singleton<FadeManager>.Instance.BlackIn(1);
            
        }

        IEnumerator EventStart()
        {
            SaveManager.GameData save = SaveManager.Instance.Game;
            var round = save.ScenarioFlag.Round;
            var stageNo = save.ScenarioFlag.StageNo;
            // prevPhaseNo is read before the stored PhaseNo is raised, so the loop and boss checks
            // cover only phases in the range (prevPhaseNo, nowPhaseNo].
            int prevPhaseNo = save.ScenarioFlag.PhaseNo;
            int nowPhaseNo = _PhaseNo;
            save.ScenarioFlag.PhaseNo = Mathf.Max(save.ScenarioFlag.PhaseNo, _PhaseNo);

            for(int i = prevPhaseNo + 1; i <= nowPhaseNo; i++)
            {
                // Builds ids such as Phase3_Start: the _N_ in Phase_N__Start is replaced by 3.
                var id = EventType.Phase_N__Start.ToString().Replace("_N_", $"{i}");
                var param = TextData.GetScenario(stageNo, round, id);
                yield return WaitEventText(param);
            }

            // A boss text plays when its phase falls in the newly reached range; with
            // BossPhaseIndex [2, 5], prev 1 and now 4, boss1 is phase 3, so its encounter text
            // plays, and phase 4 plays its kill text, while boss2 at phase 6 is beyond 4 and is
            // skipped.
            var boss1PhaseNo = _PhaseInfo.BossPhaseIndex[0] + 1;
            if(_PhaseInfo.BossPhaseIndex.Count >= 1 && prevPhaseNo < boss1PhaseNo && boss1PhaseNo <= nowPhaseNo)
            {
                var param = TextData.GetScenario(stageNo, round, EventType.Boss1_Encounter_Start.ToString());
                yield return WaitEventText(param);
            }

            // The kill text is tied to the phase right after the first boss phase.
            if(_PhaseInfo.BossPhaseIndex.Count >= 1 && prevPhaseNo < boss1PhaseNo + 1 &&  boss1PhaseNo + 1 <= nowPhaseNo)
            {
                var param = TextData.GetScenario(stageNo, round, EventType.Boss1_Kill_Start.ToString());
                yield return WaitEventText(param);
            }

            var boss2PhaseNo = _PhaseInfo.BossPhaseIndex[1] + 1;
            if(_PhaseInfo.BossPhaseIndex.Count >= 2 && prevPhaseNo < boss2PhaseNo && boss2PhaseNo <= nowPhaseNo)
            {
                var param = TextData.GetScenario(stageNo, round, EventType.Boss2_Encounter_Start.ToString());
                yield return WaitEventText(param);
            }

            // Tells the game to wait for a tap once the catch-up text has run.
            Singleton<GameController>.Instance.SendEvent(GameEvent.WaitTap);
        }

        IEnumerator EventResult()
        {
            
            SaveManager.GameData save = SaveManager.Instance.Game;
            var round = save.ScenarioFlag.Round;
            var stageNo = SaveManager.Instance.Game.ScenarioFlag.StageNo;

            // Uses the same phase range as EventStart with the Retry ids, but the stored PhaseNo
            // is not raised here.
            int prevPhaseNo = save.ScenarioFlag.PhaseNo;
            int nowPhaseNo = _PhaseNo;

            for(int i = prevPhaseNo + 1; i <= nowPhaseNo; i++)
            {
                var id = EventType.Phase_N__Retry.ToString().Replace("_N_", $"{i}");
                var param = TextData.GetScenario(stageNo, round, id);
                yield return WaitEventText(param);
            }

            var boss1PhaseNo = _PhaseInfo.BossPhaseIndex[0] + 1;
            if(_PhaseInfo.BossPhaseIndex.Count >= 1 && prevPhaseNo < boss1PhaseNo && boss1PhaseNo <= nowPhaseNo)
            {
                var param = TextData.GetScenario(stageNo, round, EventType.Boss1_Encounter_Retry.ToString());
                yield return WaitEventText(param);
            }

            if(_PhaseInfo.BossPhaseIndex.Count >= 1 && prevPhaseNo < boss1PhaseNo + 1 &&  boss1PhaseNo + 1 <= nowPhaseNo)
            {
                var param = TextData.GetScenario(stageNo, round, EventType.Boss1_Kill_Retry.ToString());
                yield return WaitEventText(param);
            }

            var boss2PhaseNo = _PhaseInfo.BossPhaseIndex[1] + 1;
            if(_PhaseInfo.BossPhaseIndex.Count >= 2 && prevPhaseNo < boss2PhaseNo && boss2PhaseNo <= nowPhaseNo)
            {
                var param = TextData.GetScenario(stageNo, round, EventType.Boss2_Encounter_Retry.ToString());
                yield return WaitEventText(param);
            }
            
            // Tells the UI that the result text sequence has finished.
            UIManager.Instance.SendEvent(UIEvent.ResultEventEnd);
        }

    }
}
