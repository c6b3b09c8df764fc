/*
 * An enemy shell that moves in a straight line along its activation direction, slows down if
 * deceleration is set, and is invalidated when it leaves the screen.
 */
using UnityEngine;
using LansaNo.Core;
using LansaNo.Utility;
using LansaNo.App.Action;
using LansaNo.App;
using UniRx.Triggers;
using UniRx;

namespace LansaNo.App
{
    /// <summary>
    /// 敵弾クラス・ストレート
    /// </summary>
    public class UnitShellEmStraight : UnitShellEmBase
    {
        protected override void Activated()
        {
            base.Activated();

            _Update = () =>
            {
                UpdatePosition();
                UpdateDecelerationSpeed();
                UpdateAngle();
                CheckOuterScreen();
            };
        }
    }
}
