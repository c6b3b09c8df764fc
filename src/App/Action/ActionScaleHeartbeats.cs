/*
 * Makes the child Body pulse like a heartbeat: at each interval it tweens up to _MaxSize and then
 * back to the scale it had at Awake.
 */
using UnityEngine;
using UnityEngine.Events;
using LansaNo.Core;

namespace LansaNo.App.Action
{
    public class ActionScaleHeartbeats : LansaNo.Utility.ActionBase, IActionEnemy
    {
        [SerializeField] private float _MaxSize = 1.1f;
        [SerializeField] private float _ScaleUpSec = 0.1f;
        [SerializeField] private float _ScaleDownSec = 0.2f;
        [SerializeField] private float _Interval = 0.2f;

        private GameObject _Body;
        private Vector3 _DefaultScale;

        private void Awake()
        {
            _Body = gameObject.FindObject("Body").gameObject;
            _DefaultScale = _Body.transform.localScale;
        }

        public void StartAction()
        {
            _Body.transform.localScale = _DefaultScale;
            IntervalAction(_Interval, () =>
            {
                // _MaxSize is an absolute uniform scale, not a multiple of _DefaultScale. The
                // shrink starts only when the grow tween completes.
                LeanTween.scale(_Body, Vector3.one * _MaxSize, _ScaleUpSec).setOnComplete(() =>
                {
                    LeanTween.scale(_Body, _DefaultScale, _ScaleDownSec);
                });
            }, false);
        }

        public void FinishAction()
        {
            // Cancelling the tweens leaves Body at whatever scale it had at that moment;
            // StartAction restores the default the next time it runs.
            SetNothing();
            LeanTween.cancel(_Body);
        }
    }
}
