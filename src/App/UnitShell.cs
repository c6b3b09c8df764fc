/*
 * A player shell that picks its movement component from its shell type, times out after its
 * configured life, and applies its damage to any IDeliveryDamage on the hit collider's rigidbody.
 * Single-hit types deal damage only on trigger enter. Laser, Reflection, BothSideLaser and
 * FullScreen also deal damage on trigger stay, and they take a fresh hit ID every IntervalHit
 * seconds so that a receiver which filters repeated IDs can be hit again. The shell parameter must
 * be delivered before Setup, because Setup reads its type.
 */
using System.Linq;
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using LansaNo.App.Action.Shell;
using LansaNo.Core;

namespace LansaNo.App
{
    public class UnitShell : UnitBase
                                    , IDeliveryShellParameter
    {
        protected ShellParameter _ShellParam;
        private float _Life;
        protected int _HitID;
        private float _IntervalHit;

        public void SetDelivaryShellParameter(ShellParameter param)
        {
            this._ShellParam = param;
        }

        protected override void Setup()
        {
            _ActionGameOver = () =>
            {
                Invalidation();
                GetComponents<IActionShell>().ToList().ForEach(shell => shell.FinishShell());
            };

            SetupShellAction();
        }

        private void SetupShellAction()
        {
            ShellActionBase script = null;
            // Normal and Through both move with ShellActionStraight; FullScreen adds no movement
            // component, so the delivery below reaches nothing.
            switch (_ShellParam.Data.Type)
            {
                case ShellType.Normal:
                    script = gameObject.AddComponent<ShellActionStraight>();
                    break;
                case ShellType.Laser:
                    script = gameObject.AddComponent<ShellActionLaser>();
                    break;
                case ShellType.Refraction:
                    script = gameObject.AddComponent<ShellActionRefraction>();
                    break;
                case ShellType.Reflection:
                    script = gameObject.AddComponent<ShellActionReflection>();
                    break;
                case ShellType.Through:
                    script = gameObject.AddComponent<ShellActionStraight>();
                    break;
                case ShellType.BothSideLaser:
                    script = gameObject.AddComponent<ShellActionBothSideLaser>();
                    break;
                case ShellType.FullScreen:
                    break;
            }

            // Every IDeliveryShellParameter on this object, including this unit itself, receives
            // the same parameter.
            script?.GetComponents<IDeliveryShellParameter>()?.ToList().ForEach(it => it.SetDelivaryShellParameter(_ShellParam));
        }

        protected override void Activated()
        {
            base.Activated();

            this._Life = 0f;
            // A new hit ID on each activation keeps a reused shell from counting as the hit it
            // made before.
            this._HitID = GameController.Instance.Id;
            this._IntervalHit = 0f;

            GetComponents<IActionShell>().ToList().ForEach(shell => shell.StartShell());
        }

        protected override void Update()
        {
            base.Update();
            this.CalcLife();
            this.CalcIntervalHit();
        }

        private void CalcLife()
        {
            // A life of zero or less means the shell never times out. With Life 2, the shell is
            // invalidated on the first frame on which its accumulated time reaches 2 seconds.
            if (_ShellParam.Data.Life <= 0f)
            {
                return;
            }

            this._Life += Time.deltaTime;

            if (this._Life >= _ShellParam.Data.Life)
            {
                this.Invalidation();
            }
        }

        private void CalcIntervalHit()
        {
            switch (_ShellParam.Data.Type)
            {
                case ShellType.Laser:
                case ShellType.Reflection:
                case ShellType.BothSideLaser:
                case ShellType.FullScreen:
                    this._IntervalHit += Time.deltaTime;

                    // Changing _HitID is what lets a continuous shell damage the same target again
                    // after the interval.
                    if (this._IntervalHit >= this._ShellParam.Data.IntervalHit)
                    {
                        this._IntervalHit = 0f;
                        this._HitID = GameController.Instance.Id;
                    }
                    break;
            }
        }

        private void OnTriggerEnter2D(Collider2D collision)
        {
            if (!this.gameObject.activeSelf)
            {
                return;
            }

            this.ApplyDamage(collision);
        }

        private void OnTriggerStay2D(Collider2D collision)
        {
            if (!this.gameObject.activeSelf)
            {
                return;
            }

            switch (_ShellParam.Data.Type)
            {
                case ShellType.Laser:
                case ShellType.Reflection:
                case ShellType.BothSideLaser:
                case ShellType.FullScreen:
                    break;
                default:
                    return;
            }

            this.ApplyDamage(collision);
        }

        private void ApplyDamage(Collider2D collision)
        {
            var receiver = collision.attachedRigidbody?.GetComponent<IDeliveryDamage>();

            if (receiver == null)
            {
                return;
            }

            var reflectionDamage = this.CreateDamageParam(this._ShellParam.Damage);
            reflectionDamage.HitPos = collision.bounds.ClosestPoint(transform.position);
            // OnDamage returns what is left of the damage after the receiver has absorbed its
            // share.
            var calc = receiver.OnDamage(reflectionDamage);

            // Only a Normal shell is worn down: damage 10 against a receiver that absorbs 4 leaves
            // 6 to carry on. Other types keep their full damage.
            if (this._ShellParam.Data.Type == ShellType.Normal)
            {
                this._ShellParam.Damage = calc;
            }

            // A shell whose damage has run out is invalidated.
            if (this._ShellParam.Damage <= 0)
            {
                Invalidation();
            }
        }

        private DamageParameter CreateDamageParam(CustomInteger damage)
        {
            return new DamageParameter()
            {
                Damage = damage,
                HitID = this._HitID
            };
        }

        protected override void PreInvalidation()
        {
            base.PreInvalidation();
            LeanTween.cancel(gameObject);
            GetComponents<IActionShell>().ToList().ForEach(shell => shell.FinishShell());
        }
    }
}
