/*
 * Moves the object along a straight line whose angle comes from ActionLineData, turned by the
 * object's rotation and optionally raised by a random amount up to AngleRange. An optional window
 * slows it linearly toward MinimumSpeed.
 */
using UnityEngine;
using UnityEngine.Events;
using LansaNo.Utility;

namespace LansaNo.App.Action
{
    public class ActionLine : ActionBase
    {
        protected override void StartAction(ActionDataBase dataBase)
        {
            var data = dataBase as ActionLineData;
            var add = data.IsRandom ? Random.Range(0f, data.AngleRange) : 0f;
            var rad = (data.Angle + add) * Mathf.Deg2Rad;
            var dir = transform.rotation * new Vector2(Mathf.Cos(rad), Mathf.Sin(rad));
            var secDeceleration = data.Speed.UntilDecelerationSec + data.Speed.DecelerationSpeedSec;
            var timer = 0f;
            var speed = data.Speed.Speed;
            _Update = () =>
            {
                transform.position += dir * speed * Time.deltaTime;
                timer += Time.deltaTime;
                // Example: Speed 10, MinimumSpeed 2, UntilDecelerationSec 1 and
                // DecelerationSpeedSec 2 give a window from 1 to 3 s. At 2 s InverseLerp is 0.5,
                // so speed is 6. After the window, speed keeps its last value.
                if (data.Speed.IsDeceleration && timer >= data.Speed.UntilDecelerationSec && timer <= secDeceleration)
                {
                    timer = Mathf.Min(timer, secDeceleration);
                    speed = Mathf.Lerp(data.Speed.Speed, data.Speed.MinimumSpeed, Mathf.InverseLerp(data.Speed.UntilDecelerationSec, secDeceleration, timer));
                }
            };
        }
    }
}
