/*
 * Slides the object back and forth along one direction, covering Speed × MoveSec units each way.
 * It can stop after a set number of round trips and can start partway along the path.
 */
using UnityEngine;
using UnityEngine.Events;
using LansaNo.Utility;

namespace LansaNo.App.Action
{
    [System.Serializable]
    public class ActionLinePingPongData : ActionDataBase
    {
        public float Angle;
        public float Speed = 10f;
        public float MoveSec = 1f;
        public int LoopCount;
        public bool IsRandom;
        public float AngleRange;
        public float StartPos;
        public ActionLinePingPongData Clone() { return MemberwiseClone() as ActionLinePingPongData; }
    }

    public class ActionLinePingPong : ActionBase, IAction
    {
        protected override void StartAction(ActionDataBase dataBase)
        {
            var data = dataBase as ActionLinePingPongData;
            var add = data.IsRandom ? Random.Range(0f, data.AngleRange) : 0f;
            var rad = (data.Angle + add) * Mathf.Deg2Rad;
            var dir = transform.rotation * new Vector2(Mathf.Cos(rad), Mathf.Sin(rad));
            // StartPos is the fraction of the first leg already covered. With Speed 10, MoveSec 1
            // and StartPos 0.5, timer starts at 0.5 and basePos lies 5 units behind, so the object
            // does not jump.
            var timer = data.StartPos * data.MoveSec;
            var basePos = transform.position - dir * data.Speed * data.MoveSec * data.StartPos;
            _Update = () =>
            {
                timer += Time.deltaTime;
                // A round trip takes 2 × MoveSec. When LoopCount trips are done, the timer is
                // clamped so the last frame lands on basePos. LoopCount 0 or less never stops.
                if ((data.LoopCount > 0) && (timer >= data.LoopCount * data.MoveSec * 2))
                {
                    timer = data.LoopCount * data.MoveSec * 2;
                    SetNothing();
                }
                var t = timer / Mathf.Max(data.MoveSec, 0.01f);
                t = Mathf.PingPong(t, 1f);
                transform.position = basePos + dir * data.Speed * data.MoveSec * t;
            };
        }
    }
}
