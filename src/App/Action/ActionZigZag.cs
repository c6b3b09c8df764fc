/*
 * Moves the object through a list of straight legs, each with its own angle, speed and duration,
 * and cycles back to the first leg after the last.
 */
using UnityEngine;
using UnityEngine.Events;
using LansaNo.Utility;

namespace LansaNo.App.Action
{
    [System.Serializable]
    public class ActionZigZagData : ActionDataBase
    {
        [System.Serializable]
        public class ZigZagData
        {
            public float Angle = 0f;
            public float Speed = 5f;
            public float MoveSec = 1f;
        }

        /// <summary>
        /// Number of passes through ZigZagList; 0 or less repeats without end.
        /// </summary>
        public int LoopCount = 1;
        public System.Collections.Generic.List<ZigZagData> ZigZagList = new System.Collections.Generic.List<ZigZagData>();
        public ActionZigZagData Clone() { return MemberwiseClone() as ActionZigZagData; }
    }

    public class ActionZigZag : ActionBase, IAction
    {
        protected override void StartAction(ActionDataBase dataBase)
        {
            var data = dataBase as ActionZigZagData;
            var timer = 0f;
            var index = 0;
            var loop = data.LoopCount;
            // ZigZagList must have at least one entry, because the first leg is read before any
            // update.
            var zigzag = data.ZigZagList[index];
            var rad = zigzag.Angle * Mathf.Deg2Rad;
            var dir = transform.rotation * new Vector2(Mathf.Cos(rad), Mathf.Sin(rad));
            var speed = zigzag.Speed;
            _Update = () =>
            {
                transform.position += dir * speed * Time.deltaTime;
                timer += Time.deltaTime;
                // Any time past MoveSec is dropped when the timer resets to zero.
                if (timer >= zigzag.MoveSec)
                {
                    timer = 0f;
                    ++index;
                    if(index >= data.ZigZagList.Count)
                    {
                        index = 0;
                        // Example: LoopCount 2 with three legs stops after six legs.
                        if(data.LoopCount > 0)
                        {
                            --loop;
                            if (loop <= 0) SetNothing();
                        }
                    }
                    if(index < data.ZigZagList.Count)
                    {
                        zigzag = data.ZigZagList[index];
                        rad = zigzag.Angle * Mathf.Deg2Rad;
                        // The leg's angle is taken relative to the object's rotation at the moment
                        // the leg begins.
                        dir = transform.rotation * new Vector2(Mathf.Cos(rad), Mathf.Sin(rad));
                        speed = zigzag.Speed;
                    }
                }
            };
        }
    }
}
