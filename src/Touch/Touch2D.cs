/*
 * Reports the world hit points where a mouse-button-0 press starts and ends on this object's 2D
 * collider. Each press and release casts a 2D ray from the main camera through the mouse position.
 * The release stream fires only after a press on this object, and only when the release also lands
 * on it.
 */
using UnityEngine;

using UniRx;
using UniRx.Triggers;

namespace LansaNo.Touch
{
    public class Touch2D : MonoBehaviour, IObservableTouchDown, IObservableTouchUp
    {
        Subject<Vector3> _StreamTouchDown = new Subject<Vector3>();
        Subject<Vector3> _StreamTouchUp = new Subject<Vector3>();

        void Start()
        {
            // Shared by both pipelines; it links a release to a press that began on this object.
            bool isTouch = false;

            this.UpdateAsObservable()
                .Where(_ => Input.GetMouseButtonDown(0))
                .Select(_ => Camera.main.ScreenPointToRay(Input.mousePosition))
                .Select(ray => Physics2D.Raycast(ray.origin, ray.direction))
                .Where(hit => hit.collider?.gameObject == gameObject)
                .Do(_ => isTouch = true)
                .Subscribe(hit => _StreamTouchDown.OnNext(hit.point))
                .AddTo(gameObject);

            this.UpdateAsObservable()
                .Where(_ => Input.GetMouseButtonUp(0))
                .Where(_ => isTouch)
                .Do(_ => isTouch = false)
                .Select(_ => Camera.main.ScreenPointToRay(Input.mousePosition))
                .Select(ray => Physics2D.Raycast(ray.origin, ray.direction))
                .Where(hit => hit.collider?.gameObject == gameObject)
                .Subscribe(hit => _StreamTouchUp.OnNext(hit.point))
                .AddTo(gameObject);
        }

        /// <summary>
        /// オブジェクトをタッチした瞬間
        /// </summary>
        public System.IObservable<Vector3> OnTouchDown()
        {
            return _StreamTouchDown;
        }

        /// <summary>
        /// オブジェクトをタッチし離した瞬間
        /// </summary>
        public System.IObservable<Vector3> OnTouchUp()
        {
            return _StreamTouchUp;
        }
    }
}
