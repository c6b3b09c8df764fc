/*
 * Gives an enemy a breakable shell that takes a share of the parent provider's health and score.
 * It absorbs damage once per hit ID and returns what it could not absorb. When its health runs
 * out, it awards the score, stops itself and every IActionEnemy below it, and fades its sprites
 * out. After _RespawnSec it grows back from _Body's position to its stored pose and restarts those
 * actions. _LeanTweenId tracks the running fade so that FinishAction can cancel it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using LansaNo.App.Action;
using LansaNo.Core;
using LansaNo.Core.Effect;
using LansaNo.Utility;

namespace LansaNo.App
{
    /// <summary>
    /// 敵共通制御
    /// シェル
    /// </summary>
    public class Enemy0110 : LansaNo.Utility.ActionBase, IActionEnemy, IDeliveryDamage
    {
        /// <summary>体力倍率</summary>
        [SerializeField] private float _VitalityRate = 1.0f;
        /// <summary>体力加点倍率</summary>
        [SerializeField] private float _ScoreRate = 1.0f;
        /// <summary>体</summary>
        [SerializeField] private Transform _Body;
        /// <summary>フェードアウト時間</summary>
        [SerializeField] private float _FadeSec = 0.3f;
        /// <summary>リスポーンシェル時間</summary>
        [SerializeField] private float _RespawnSec;
        /// <summary>リスポーンシェルの開始スケール</summary>
        [SerializeField] private float _RespawnStartScale = 0.1f;


        /// <summary>被弾したDamageParameterのID</summary>
        private List<int> _HitIDs = new List<int>();
        /// <summary>ゲームオブジェクトのRigidbody2D</summary>
        private Rigidbody2D _Rigid;
        /// <summary>シェルの初期座標</summary>
        private Vector2 _DefaultPos;
        /// <summary>シェルの初期スケール</summary>
        private Vector3 _DefaultScale;
        /// <summary>余韻用のLeanTweenID</summary>
        private int _LeanTweenId = -1;
        /// <summary>体力</summary>
        private CustomInteger _Vitality;
        /// <summary>スコア</summary>
        private CustomInteger _Score;


        /// <summary>
        /// Stores the pose that Respawn tweens back to.
        /// </summary>
        private void Awake()
        {
            _Rigid = GetComponent<Rigidbody2D>();
            _DefaultPos = transform.localPosition;
            _DefaultScale = transform.localScale;
        }

        public void StartAction()
        {
            var prov = GetComponentInParent<EnemyProvider>();
            // Scales the provider's maximum health; a rate of 0.5 gives the shell half of it.
            _Vitality = prov.VitalityMax * _VitalityRate;
            _Score = prov.VitalityMax * _ScoreRate;

            // Turns physics back on, since Dead disables it.
            _Rigid.simulated = true;
        }

        public void FinishAction()
        {
            _HitIDs.Clear();
            SetNothing();
            LeanTween.cancel(gameObject);
            LeanTween.cancel(_LeanTweenId);
            _LeanTweenId = -1;
        }

        public CustomInteger OnDamage(DamageParameter param)
        {
            // Before the first StartAction, or while dead, all of the damage passes through.
            if (_Vitality == null || _Vitality <= 0)
            {
                return param.Damage;
            }

            // A repeated hit ID is ignored and passes its damage on untouched.
            if (_HitIDs.Any(id => id == param.HitID))
            {
                return param.Damage;
            }
            _HitIDs.Add(param.HitID);

            // Absorbs at most the remaining health: with 30 health, 50 damage leaves 0 health and
            // returns 20, while 10 damage leaves 20 and returns 0.
            var remainDamage = CustomInteger.Min(_Vitality, param.Damage);
            _Vitality -= remainDamage;

            if (_Vitality <= 0)
            {
                Dead();
                
                GameController.Instance.AddScore(_Score);
                GameController.Instance.CrashedEnemyCount++;

                EffectManager.Instance?.Activate(EffectType.Kill, transform.position);
                SoundManager.Instance?.PlaySe(SoundManager.Se.EnemyDie);
            }
            else
            {
                EffectManager.Instance?.Activate(EffectType.HitMark, param.HitPos);
            }

            return param.Damage - remainDamage;
        }

        /// <summary>
        /// 戦車が沈みます
        /// </summary>
        private void Dead()
        {
            // Clears the hit IDs and cancels tweens before the fade starts.
            FinishAction();
            _Rigid.simulated = false;

            // GetComponentsInChildren also returns this component, so its own FinishAction runs
            // here too.
            GetComponentsInChildren<IActionEnemy>().ToList().ForEach(act => 
            {
                act.FinishAction();
            });

            var sprites = GetComponentsInChildren<SpriteRenderer>().ToList();
            // Fades the alpha from 1 to 0 over _FadeSec, and keeps the tween id so FinishAction
            // can cancel it.
            _LeanTweenId = LeanTween.value(1f, 0f, _FadeSec).setOnUpdate((float a) =>
            {
                sprites.ForEach(sprite => sprite.SetColorA(a));
            })
            .setOnComplete(() =>
            {
                DelayAction(_RespawnSec, Respawn);
            }).uniqueId;
        }

        /// <summary>
        /// 蘇っていく
        /// </summary>
        private void Respawn()
        {
            var sprites = GetComponentsInChildren<SpriteRenderer>().ToList();

            // Regrows from the body's local position at the start scale, for example 0.1, toward
            // the stored position and scale.
            transform.localPosition = _Body.localPosition;
            transform.localScale = Vector3.one * _RespawnStartScale;

            LeanTween.moveLocal(gameObject, _DefaultPos, _FadeSec);
            LeanTween.scale(gameObject, _DefaultScale, _FadeSec);
            _LeanTweenId = LeanTween.value(0f, 1f, _FadeSec).setOnUpdate((float a) =>
            {
                sprites.ForEach(sprite => sprite.SetColorA(a));
            }).setOnComplete(() => 
            {
                // Clears the id before restarting; this component is also in the child list, so
                // its StartAction is called again there.
                _LeanTweenId = -1;
                StartAction();
                GetComponentsInChildren<IActionEnemy>().ToList().ForEach(act => 
                {
                    act.StartAction();
                });
            })
            .uniqueId;
        }
    }
}
