/*
 * An enemy shell that bends its heading each frame toward a perpendicular fixed at activation,
 * then moves, decelerates, turns its sprite and checks the screen edge.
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
    /// 敵弾クラス・カーブ
    /// </summary>
    public class UnitShellEmCurve : UnitShellEmBase
    {
        /// <summary>
        /// カーブ方向
        /// false→左
        /// true→右
        /// </summary>
        [SerializeField]
        private bool _IsReverse;

        /// <summary>
        /// ベクトル加算用の向き係数
        /// </summary>
        private Vector3 _AddDir;

        /// <summary>
        /// カーブ率
        /// </summary>
        [SerializeField]
        private float _Rate = 1.0f;

        protected override void Activated()
        {
            base.Activated();
            // _AddDir is computed only once. For _Dir (1,0,0) without _IsReverse it is (0,-1,0),
            // and the heading keeps turning toward it rather than circling.
            _AddDir = Vector3.Cross(_Dir, _IsReverse ? -Vector3.forward : Vector3.forward);

            _Update = () =>
            {
                UpdateCurve();
                UpdatePosition();
                UpdateDecelerationSpeed();
                UpdateAngle();
                CheckOuterScreen();
            };
        }

        private void UpdateCurve()
        {
            _Dir += (_AddDir * _Rate * Time.deltaTime);
            _Dir.Normalize();
        }
    }
}
