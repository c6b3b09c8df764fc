/*
 * Keeps the object wandering inside a rectangular zone. It heads in a straight line to a random
 * point in the zone, and picks a new point once the time needed to reach it has passed.
 */
using UnityEngine;
using UnityEngine.Events;
using LansaNo.Core;
using LansaNo.Utility;

namespace LansaNo.App.Action
{
    [System.Serializable]
    public class ActionZoneData : ActionDataBase
    {
        public Vector2 Size = Vector2.one;
        public ActionSpeedData Speed = new ActionSpeedData();
        public Vector2 Offset = Vector2.zero;
        public float Angle;
        public Vector3 GeneratorPos { get; set; }
        public ActionZoneData Clone() { return MemberwiseClone() as ActionZoneData; }
    }

    public class ActionZone : ActionBase, IAction
    {
        protected override void StartAction(ActionDataBase dataBase)
        {
            var data = dataBase as ActionZoneData;
            // With data of another type, _Update is never assigned here, so this action sets up no
            // movement.
            if(data == null) return;
            var basePos = data.GeneratorPos + (Vector3)data.Offset;
            var dir = Vector3.zero;
            var sec = 0f;
            var setTargetPos = new UnityAction(() =>
            {
                var rot = Quaternion.Euler(0f, 0f, data.Angle);
                // The zone runs from 0 to Size.x along Angle and ±Size.y/2 across it. For example,
                // Size (4, 2) at Angle 0 spans x 0..4 and y −1..1 from basePos.
                var range = new Vector2(Random.Range(0f, data.Size.x), Random.Range((-data.Size.y * 0.5f), (data.Size.y * 0.5f)));
                dir = basePos + rot * range - transform.position;
                sec = dir.magnitude / data.Speed.Speed;
                dir.Normalize();
            });
            setTargetPos?.Invoke();
            _Update = () =>
            {
                transform.position += dir * data.Speed.Speed * Time.deltaTime;
                sec -= Time.deltaTime;
                if (sec <= 0f) setTargetPos?.Invoke();
            };
        }
    }
}
