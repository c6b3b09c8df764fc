/*
 * Circle spawn settings. GetPos gives an enemy's offset from the generator, and returns zero when
 * the action itself is Circle.
 */
using UnityEngine;

namespace LansaNo.App.Action
{
    [System.Serializable]
    public class GeneratorCircleData : ActionDataBase
    {
        public float Angle = 0f;
        public float Range = 0f;
        public float StartPos;
        public bool IsReverse;
        public float Size = 1f;
        public ActionSpeedData Speed = new ActionSpeedData();

        public override Vector3 GetPos(ActionType actionType)
        {
            if (actionType == ActionType.Circle)
                return Vector3.zero;
            var q = Quaternion.Euler(0f, 0f, Angle);
            var rad = Range * Mathf.Deg2Rad;
            var rad2 = (360f * StartPos) * Mathf.Deg2Rad;
            // StartPos picks the point on a circle of radius Size, Range squashes x by cos(Range),
            // and Angle rotates the result. For example, Size 2, StartPos 0.25 and Range 0 give
            // (0, 2).
            var target = new Vector3(Size * Mathf.Cos(rad2) * Mathf.Cos(rad), Size * Mathf.Sin(rad2), 0);
            return q * target;
        }
        public GeneratorCircleData Clone() { return MemberwiseClone() as GeneratorCircleData; }
    }
}
