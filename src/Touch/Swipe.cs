/*
 * Classifies mouse-button-0 drags as left, right, up or down swipes using screen positions. Start
 * builds four separate pipelines. Each one pairs a press position with the first release that
 * comes within ThresholdSenconds of that press, and takes the press position minus the release
 * position. Each pipeline keeps only drags of at least ThresholdDistance pixels and pushes Unit
 * into its own subject, which the On methods expose.
 */
using UnityEngine;

using UniRx;
using UniRx.Triggers;
using System;

namespace LansaNo.Touch
{
    /// <summary>
    /// フリックの向きを判定
    /// </summary>
    public class Swipe : MonoBehaviour
      , IObservableSwipeUp
      , IObservableSwipeDown
      , IObservableSwipeRight
      , IObservableSwipeLeft
    {
        /// <summary>
        /// Maximum seconds between press and release; a slower release yields no swipe.
        /// </summary>
        [SerializeField] float ThresholdSenconds = 1.0f;
        [SerializeField] float ThresholdDistance = 100.0f;

        /// <summary>
        /// Swipe left stream.
        /// </summary>
        private Subject<Unit> _StreamSwipeLeft = new Subject<Unit>();

        /// <summary>
        /// Swipe right stream.
        /// </summary>
        private Subject<Unit> _StreamSwipeRight = new Subject<Unit>();

        /// <summary>
        /// Swipe down stream.
        /// </summary>
        private Subject<Unit> _StreamSwipeDown = new Subject<Unit>();

        /// <summary>
        /// Swipe up stream.
        /// </summary>
        private Subject<Unit> _StreamSwipeUp = new Subject<Unit>();

        void Start()
        {
            var start = this.UpdateAsObservable()
                .Where(_ => Input.GetMouseButtonDown(0))
                .Select(_ => Input.mousePosition);

            // The timer starts when SelectMany subscribes to this for a press, so each press gets
            // its own time window.
            var end = this.UpdateAsObservable()
                .TakeUntil(Observable.Timer(TimeSpan.FromSeconds(ThresholdSenconds)))
                .Where(_ => Input.GetMouseButtonUp(0))
                .Select(_ => Input.mousePosition)
                .Take(1);

            // The vector is press minus release, so it points opposite to the movement: a positive
            // x means the pointer moved left.
            start.SelectMany(startPos =>
                end.Select(endPos => startPos - endPos))
                .Where(v => ThresholdDistance * ThresholdDistance <= v.sqrMagnitude)
                .Where(v => Mathf.Abs(v.x) >= Mathf.Abs(v.y))
                .Where(v => 0f <= v.x)
                .Subscribe(_ => _StreamSwipeLeft.OnNext(Unit.Default));

            start.SelectMany(startPos =>
                end.Select(endPos => startPos - endPos))
                .Where(v => ThresholdDistance * ThresholdDistance <= v.sqrMagnitude)
                .Where(v => Mathf.Abs(v.x) >= Mathf.Abs(v.y))
                .Where(v => v.x < 0f)
                .Subscribe(_ => _StreamSwipeRight.OnNext(Unit.Default));

            // Screen y grows upward, so a positive y here means the pointer moved down.
            start.SelectMany(startPos =>
                end.Select(endPos => startPos - endPos))
                .Where(v => ThresholdDistance * ThresholdDistance <= v.sqrMagnitude)
                .Where(v => Mathf.Abs(v.x) < Mathf.Abs(v.y))
                .Where(v => 0f <= v.y)
                .Subscribe(_ => _StreamSwipeDown.OnNext(Unit.Default));

            start.SelectMany(startPos =>
                end.Select(endPos => startPos - endPos))
                .Where(v => ThresholdDistance * ThresholdDistance <= v.sqrMagnitude)
                .Where(v => Mathf.Abs(v.x) < Mathf.Abs(v.y))
                .Where(v => v.y < 0f)
                .Subscribe(_ => _StreamSwipeUp.OnNext(Unit.Default));
        }

        public IObservable<Unit> OnSwipeLeft()
        {
            return _StreamSwipeLeft;
        }

        public IObservable<Unit> OnSwipeRight()
        {
            return _StreamSwipeRight;
        }

        public IObservable<Unit> OnSwipeDown()
        {
            return _StreamSwipeDown;
        }

        public IObservable<Unit> OnSwipeUp()
        {
            return _StreamSwipeUp;
        }
    }
}
