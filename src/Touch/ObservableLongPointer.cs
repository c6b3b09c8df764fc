/*
 * Turns a press on this UI element into tap, short-tap, long-tap and pointer-up streams. A pointer
 * down sets a deadline _IntervalSecond ahead, and Update checks it each frame. Once the deadline
 * passes, Update emits long and tap, marks the press as long, and sets the deadline again
 * _IntervalNextSecond later. Pointer up clears the deadline, emits short and tap only if no long
 * emission happened, then emits pointer-up. Leaving the element, losing selection or pausing the
 * app clears the deadline without emitting.
 */
using System;
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using UnityEngine.EventSystems;

namespace LansaNo.Touch
{
    /// <summary>
    /// タップでタップしたままの状態の間＋_IntervalNextSecondごとにイベント発行するスクリプト
    /// </summary>
    public class ObservableLongPointerInterval : ObservableTriggerBase,
        IPointerDownHandler, IPointerUpHandler, IDeselectHandler, IPointerExitHandler
    {
        Subject<Unit> _OnTap;
        Subject<Unit> _OnTapShort;
        Subject<Unit> _OnTapLong;
        Subject<Unit> _OnPointerUp;
        /// <summary>
        /// Unscaled deadline for the next long emission; null means no press is being timed.
        /// </summary>
        float? _RaiseTime;
        /// <summary>
        /// Set when a long emission has occurred during the current press, which stops the short
        /// tap on release.
        /// </summary>
        bool _IsSendEvent;

        [SerializeField] float _IntervalSecond = 1f;
        [SerializeField] float _IntervalNextSecond = 0.3f;

        private void Update()
        {
            if (_RaiseTime.HasValue && _RaiseTime <= Time.realtimeSinceStartup)
            {
                _IsSendEvent = true;

                // Measured from the current frame time, so with the defaults a press held 1.7
                // seconds emits long at about 1.0, 1.3 and 1.6 seconds, and release then emits no
                // short tap.
                _RaiseTime = Time.realtimeSinceStartup + _IntervalNextSecond;

                if (_OnTapLong != null)
                    _OnTapLong.OnNext(Unit.Default);

                if (_OnTap == null) return;
                _OnTap.OnNext(Unit.Default);
            }
        }

        void IPointerDownHandler.OnPointerDown(PointerEventData eventData)
        {
            _IsSendEvent = false;
            _RaiseTime = Time.realtimeSinceStartup + _IntervalSecond;
         
        }

        void IPointerUpHandler.OnPointerUp(PointerEventData eventData)
        {
            _RaiseTime = null;
            if (!_IsSendEvent)
            {
                if (_OnTapShort != null)
                    _OnTapShort.OnNext(Unit.Default);
                if (_OnTap != null)
                    _OnTap.OnNext(Unit.Default);
            }
            if (_OnPointerUp != null)
                _OnPointerUp.OnNext(Unit.Default);
        }

        void IDeselectHandler.OnDeselect(BaseEventData eventData)
        {
            _RaiseTime = null;

        }

        void IPointerExitHandler.OnPointerExit(PointerEventData eventData)
        {
            _RaiseTime = null;
        }
        

        public IObservable<Unit> OnObservableTap()
        {
            // Subjects are created on first request; while one is null, its events are skipped.
            return _OnTap ?? (_OnTap = new Subject<Unit>());
        }
        public IObservable<Unit> OnObservableShort()
        {
            return _OnTapShort ?? (_OnTapShort = new Subject<Unit>());
        }
        public IObservable<Unit> OnObservableLong()
        {
            return _OnTapLong ?? (_OnTapLong = new Subject<Unit>());
        }
        public IObservable<Unit> OnObservablePointerUp()
        {
            return _OnPointerUp ?? (_OnPointerUp = new Subject<Unit>());
        }

        protected override void RaiseOnCompletedOnDestroy()
        {
            if (_OnTap == null) return;
            _OnTap.OnCompleted();
        }

        void OnApplicationPause(bool pause)
        {
            // Only pausing clears state; resuming leaves no deadline set.
            if (pause)
            {
                _RaiseTime = null;
                _IsSendEvent = false;
            }
        }
    }
}
