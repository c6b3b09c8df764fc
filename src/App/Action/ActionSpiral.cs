/*
 * Moves the object outward in a spiral around the point where the action started, with the radius
 * growing at SpeedRadius units per second.
 */
using UnityEngine;
using UnityEngine.Events;
using LansaNo.Utility;

namespace LansaNo.App.Action
{
    [System.Serializable]
    public class ActionSpiralData : ActionDataBase
    {
        public ActionSpeedData Speed = new ActionSpeedData();
        public float SpeedRadius = 1f;
        public float StartPos;
        public bool IsReverse;
        public ActionSpiralData Clone() { return MemberwiseClone() as ActionSpiralData; }
    }

    public class ActionSpiral : ActionBase, IAction
    {
        protected override void StartAction(ActionDataBase dataBase)
        {
            var data = dataBase as ActionSpiralData;
            var basePos = transform.position;
            var timer = 0f;
            var speed = data.Speed.Speed;
            var distance = 0f;
            _Update = () =>
            {
                distance += data.SpeedRadius * Time.deltaTime;
                // Beyond radius 2 the angular step shrinks as 2/distance, so at radius 4 it runs
                // at half rate. This keeps the speed along the curve near constant.
                timer += speed * Time.deltaTime * Mathf.Min(1f, 1f / distance * 2);
                var per = timer;
                per = data.IsReverse ? (1f - per) : per;
                // One unit of per is a full turn. StartPos is added after wrapping, so it shifts
                // the starting angle: 0.25 starts a quarter turn round.
                per = Mathf.Repeat(per, 1f) + data.StartPos;
                var rad = 360f * per * Mathf.Deg2Rad;
                var pos = new Vector3(distance * Mathf.Cos(rad), distance * Mathf.Sin(rad), 0f);
                transform.position = basePos + pos;
            };
        }
    }
}
