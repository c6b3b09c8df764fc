/*
 * Boss variant for a stage. On top of ActionBoss it sends StageBoss when it starts and StageClear
 * when killed, and logs the boss's maximum vitality.
 */
using UnityEngine;
using LansaNo.Core;

namespace LansaNo.App.Action
{
    public class ActionStageBoss : ActionBoss
    {
        protected override void StartActionEx()
        {
            base.StartActionEx();
            GameController.Instance.SendEvent(GameEvent.StageBoss);
            Debug.Log($"boss start maxhp : {GetComponent<EnemyProvider>().VitalityMax}");
        }

        protected override void FinishActionEx()
        {
            base.FinishActionEx();
            Debug.Log($"boss end maxhp : {GetComponent<EnemyProvider>().VitalityMax}");
        }

        protected override void KillBoss()
        {
            base.KillBoss();
            // Sent after the base kill handling has run.
            GameController.Instance.SendEvent(GameEvent.StageClear);
        }
    }
}
