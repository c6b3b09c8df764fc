/*
 * Swings the object about its Z axis between a minimum and maximum angle with an eased ping-pong
 * tween that starts after a delay, and stops it by cancelling every tween on the object.
 */
using UnityEngine;
using LansaNo.App.Action;
using LansaNo.Core;
using LansaNo.Utility;

namespace LansaNo.App.Enemy
{
    /// <summary>
    /// 敵・ミサイル発射台のリフターが左右に揺れるだけの敵
    /// </summary>
    public class Enemy0130 : LansaNo.Utility.ActionBase, IActionEnemy
    {
        [SerializeField] private float _Delay;
        [SerializeField] private float _RotationAngleSec;
        [SerializeField] private float _RotationAngleMin;
        [SerializeField] private float _RotationAngleMax;
        
        public void StartAction()
        {
            // Snaps to the minimum angle first, so each run tweens from the same start wherever
            // the last run left off.
            transform.SetLocalEulerAngleZ(_RotationAngleMin);
            LeanTween.rotateZ(gameObject, _RotationAngleMax, _RotationAngleSec).setLoopPingPong(999).setEaseInOutSine().setDelay(_Delay);
        }

        public void FinishAction()
        {
            LeanTween.cancel(gameObject);
        }
    }
}
