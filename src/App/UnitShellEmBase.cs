/*
 * An enemy shell base that resets its speed, direction, life and durability from the delivered
 * ShellEmParameter on each activation, and that also receives damage. Subclasses drive the
 * movement with the protected update helpers, while this class only counts life. Player shots
 * reduce its vitality, which starts equal to its own damage, and when that runs out it pays score
 * and shows a kill effect.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using LansaNo.Core;

namespace LansaNo.App
{
    /// <summary>
    /// 敵弾基底クラス
    /// </summary>
    public class UnitShellEmBase : UnitBase
                                        , IDeliveryShellEmParameter
                                        , IDeliveryDamage
    {
        protected ShellEmParameter _ShellParam;
        private float _Speed;
        protected Vector3 _Dir;
        private float _Life;
        private float _SpeedTimer;
        private Rigidbody2D _Rigid;
        private CustomInteger _Vitality;
        private List<int> _HitIDs = new List<int>();

        protected virtual void Awake()
        {
            _Rigid = GetComponent<Rigidbody2D>();
        }

        public void SetDelivaryShellParameter(ShellEmParameter param)
        {
            _ShellParam = param;
        }

        protected override void Setup()
        {
            _ActionGameOver = () =>
            {
                Dissapear();
            };
        }

        protected override void Activated()
        {
            base.Activated();

            _Speed = _ShellParam.Speed;
            _Dir = _ShellParam.Direction;
            _Life = 0f;
            _SpeedTimer = 0f;
            // The hit IDs are cleared because a pooled shell is reused.
            _HitIDs.Clear();

            _Vitality = _ShellParam.Damage;
            _Rigid.simulated = true;

            UpdateAngle();
        }

        protected override void Update()
        {
            base.Update();
            UpdateLife();
        }

        // 位置更新
        protected void UpdatePosition()
        {
            transform.position = transform.position + (_Dir * _Speed * Time.deltaTime);
        }

        // ベクトルから角度を求め反映
        protected void UpdateAngle()
        {
            var rad = Mathf.Atan2(_Dir.y, _Dir.x);
            // Subtracting 90 degrees turns the sprite's up axis onto the direction: _Dir (1,0)
            // gives an atan2 of 0 and a z angle of -90.
            transform.eulerAngles = new Vector3(0, 0, rad * Mathf.Rad2Deg - 90);
        }

        private void UpdateLife()
        {
            _Life += Time.deltaTime;

            if (_Life >= _ShellParam.Life)
            {
                Invalidation();
            }
        }

        protected void UpdateDecelerationSpeed()
        {
            if (_ShellParam.IsDeceleration && _SpeedTimer < _ShellParam.DecelerationSpeedSec)
            {
                _SpeedTimer = Mathf.Min(_SpeedTimer + Time.deltaTime, _ShellParam.DecelerationSpeedSec);

                // With Speed 6, MinimumSpeed 2 and DecelerationSpeedSec 1, the speed is 4 after
                // half a second and stays at 2 once the timer is capped.
                _Speed = Mathf.Lerp(_ShellParam.Speed, _ShellParam.MinimumSpeed, _SpeedTimer / _ShellParam.DecelerationSpeedSec);
            }
        }

        protected void CheckOuterScreen()
        {
            if (IsOuterScreen())
            {
                Invalidation();
            }
        }

        private void Dissapear()
        {
            // Physics is switched off at once so that no more hits arrive, while the invalidation
            // waits for the end of the frame.
            _Rigid.simulated = false;
            StartCoroutine(SafeInvalidation());
        }

        private IEnumerator SafeInvalidation()
        {
            yield return new WaitForEndOfFrame();
            Invalidation();
        }

        public CustomInteger OnDamage(DamageParameter param)
        {
            if (_Vitality <= 0)
            {
                return param.Damage;
            }

            // A repeated hit ID passes the whole damage through, so one continuous hit is counted
            // only once per ID.
            if (_HitIDs.Any(id => id == param.HitID))
            {
                return param.Damage;
            }

            _HitIDs.Add(param.HitID);

            var value = CustomInteger.Min(_Vitality, param.Damage);
            _Vitality -= value;

            if (_Vitality <= 0)
            {
                Dissapear();
                GameController.Instance.AddScore(_ShellParam.Score);
                GameController.Instance.CrashedEnemyCount++;
                EffectManager.Instance?.Activate(EffectType.Kill, transform.position);
            }
            else
            {
                EffectManager.Instance?.Activate(EffectType.HitMark, param.HitPos);
            }

            // With vitality 3 and damage 5, 3 is absorbed, the shell is destroyed and 2 is
            // returned; a shell that is already destroyed returns the full damage.
            return param.Damage - value;
        }
    }
}
