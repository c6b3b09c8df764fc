/*
 * Sets up the player unit: it publishes its data to the game controller, keeps the ship inside the
 * camera view while it is dragged, and makes it briefly untouchable with a blinking tween after an
 * enemy or enemy shell touches it. The init, play and game-over actions set the local flags
 * isAction and isReqTap, which gate the drag and hit streams. These actions share
 * leanTweenUniqueId, so each new fade or blink cancels the previous one.
 */
using System.Linq;
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using UnityEngine.UI;
using LansaNo.App;
using LansaNo.Core;
using LansaNo.Touch;
namespace LansaNo.App
{
    public class UnitPlayer : UnitBase
    {
        protected override void Setup()
        {
            GameController.Instance.DataPlayer = _Asset as DataPlayer;

            // 初期位置
            var initPos = transform.position;

            var rigid = GetComponent<Rigidbody2D>();

            var ctrl = GameController.Instance;

            var streamStatus = ctrl.StreamStatus;
            var streamEvent = ctrl.StreamEvent;

            var animation = GetComponentInChildren<Animation>();
            int leanTweenUniqueId = -1;
            var sprites = GetComponentsInChildren<SpriteRenderer>().ToList();
            var collider = GetComponentInChildren<Collider2D>();

            // 初期化
            bool isAction = false;
            // isReqTap lets a drag start record its offset after init but before play begins.
            bool isReqTap = false;
            _ActionInit = () =>
            {
                isReqTap = true;
                transform.position = initPos;
                LeanTween.cancel(leanTweenUniqueId);
                sprites.ForEach(s => s.SetColorA(1.0f));
                leanTweenUniqueId = -1;
                animation.enabled = true;
                GetComponent<Weapon>().CreateWeapon();
            };

            _ActionPlay = () =>
            {
                isAction = true;
            };

            _ActionGameOver = () =>
            {
                isAction = isReqTap = false;
                // Because isAction is cleared before this cancel runs its completion, a running
                // blink finishes with simulation restored and the sprites at alpha 0.
                LeanTween.cancel(leanTweenUniqueId, true);
                animation.enabled = false;
                leanTweenUniqueId = LeanTween.value(1, 0, 0.5f).setOnUpdate(a =>
                {
                    sprites.ForEach(s => s.SetColorA(a));
                }).uniqueId;

                GetComponent<Weapon>().DestroyWeapon();
            };

            var maxPos = Camera.main.ViewportToWorldPoint(new Vector3(1, 1, 0));
            var minPos = Camera.main.ViewportToWorldPoint(new Vector3(0, 0.088541664f, 0));

            Vector3 offset = Vector3.zero;

            if (GetComponent<IObservableDragStart>() != null)
            {
                GetComponent<IObservableDragStart>()
                .OnDragStart()
                .Where(_ => isAction || isReqTap)
                .Subscribe(pos =>
                {
                    // The offset keeps the ship at the same distance from the finger instead of
                    // letting it jump under the finger.
                    offset = pos - transform.position;
                });
            }

            GetComponent<IObservableDrag>()
            .OnDrag()
            .Where(_ => isAction)
            .Where(_ => Time.timeScale > 0)
            .Subscribe(pos =>
            {
                Vector3 nextPos = pos - offset;

                nextPos.x = Mathf.Max(nextPos.x, minPos.x);
                nextPos.x = Mathf.Min(nextPos.x, maxPos.x);
                nextPos.y = Mathf.Max(nextPos.y, minPos.y);
                nextPos.y = Mathf.Min(nextPos.y, maxPos.y);
                nextPos.z = 0f;

                transform.position = nextPos;
                // The offset is recomputed from the clamped position, so motion back from an edge
                // follows the finger at once. With offset 0, a finger at x 5 and maxPos.x 3, the
                // ship stops at 3 and the offset becomes 2, so a finger at 4 then puts the ship at
                // 2.
                offset = pos - nextPos;
            });

            // When the main camera's float stream emits, the bounds are recomputed and the current
            // position is clamped into them; the subscription lasts only as long as this object.
            GameObject.FindGameObjectWithTag("MainCamera")?.GetComponent<IObservablePropFloat>()?.OnStreamPropFloat().Subscribe(a =>
            {
                maxPos = Camera.main.ViewportToWorldPoint(new Vector3(1, 1, 0));
                minPos = Camera.main.ViewportToWorldPoint(new Vector3(0, 0.088541664f, 0));

                Vector3 nextPos = transform.position;

                nextPos.x = Mathf.Max(nextPos.x, minPos.x);
                nextPos.x = Mathf.Min(nextPos.x, maxPos.x);
                nextPos.y = Mathf.Max(nextPos.y, minPos.y);
                nextPos.y = Mathf.Min(nextPos.y, maxPos.y);

                transform.position = nextPos;
            })?.AddTo(gameObject);

            streamEvent.Where(s => s == GameEvent.SpecialAttack).Subscribe(a =>
            {
                // The collider stays off from SpecialAttack until SpecialAttackFinished, so no hit
                // is taken in between.
                collider.enabled = false;                
            });

            streamEvent.Where(s => s == GameEvent.SpecialAttackFinished).Subscribe(a =>
            {
                collider.enabled = true;
            });

            // 攻撃ヒット時
            this.OnTriggerEnter2DAsObservable()
            .Where(_ => isAction)
            .Where(_ => rigid.simulated)
            .Subscribe(collision =>
            {
                if (collision.attachedRigidbody.CompareTag("Unit/Enemy")  || collision.attachedRigidbody.CompareTag("Unit/EnemyShell")) {
                    animation.enabled = false;
                    LeanTween.cancel(leanTweenUniqueId, true);
                    leanTweenUniqueId = LeanTween.value(1, 0, 0.1f).setLoopPingPong(3).setOnUpdate(a =>
                    {
                        sprites.ForEach(s => s.SetColorA(a));                        
                    }).setOnStart(() => {
                        sprites.ForEach(s => s.SetColorA(1));
                    }).setOnComplete(() =>
                    {
                        rigid.simulated = true;
                        animation.enabled = isAction ? true : false;
                        sprites.ForEach(s => s.SetColorA(isAction ? 1 : 0));
                    }).uniqueId;
                    // Simulation stays off until the blink's three ping-pong loops complete, and
                    // the rigid.simulated filter above ignores further triggers until then.
                    rigid.simulated = false;
                    GameController.Instance.SendEvent(GameEvent.Death);
                }
            });
        }
    }
}
