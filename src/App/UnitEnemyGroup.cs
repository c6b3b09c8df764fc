/*
 * Carries pooled child enemies in slots and releases them as independent enemies when the group is
 * hit once or dies on screen. Activated fills each child of _Body whose name starts with "Set"
 * with an enemy from the tagged pool and hands it that slot's Shooter. NotifyDamage and
 * PreInvalidation use _DivisionStartType and _IsGameOver to choose whether ActionDivision releases
 * the children or they go back to the pool. _ListEnemy holds the children that are still attached.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UniRx;
using UnityEngine;
using UnityEngine.Events;
using LansaNo.App.Action;
using LansaNo.Core;
using LansaNo.Utility;

namespace LansaNo.App
{
    public class UnitEnemyGroup : UnitEnemyDirector
    {
        [SerializeField]
        private int _DivisionDataNo;
        [SerializeField]
        private GameObject _PrefabEnemy;
        [SerializeField]
        private DivisionStartType _DivisionStartType;
        [SerializeField]
        private bool _IsBackward;

        private List<GameObject> _ListEnemy = new List<GameObject>();
        private ActionGenerator _DivisionAction;

        private bool _IsGameOver;

        protected override void Setup()
        {
            _ActionPlay = () =>
            {
                _IsGameOver = false;
            };

            _ActionGameOver = () =>
            {
                _IsGameOver = true;
                Dissapear(false);
            };
        }

        protected override void Activated()
        {
            base.Activated();

            var num = _PrefabEnemy.GetComponent<EnemyProvider>().PoolNum;
            var pooler = (GameObject.FindGameObjectWithTag("Pooler/Enemy")?.GetComponent<PoolManager>()?.Setup(_PrefabEnemy, num));

            // Only an active child generator with the Division start type is used; without one,
            // ActionDivision just frees the children.
            _DivisionAction = GetComponentsInChildren<ActionGenerator>(false)
                .Where(c => c.GetActionData().ActionConditionData.Type == ActionConditionData.StartType.Division)
                .FirstOrDefault();

            var actList = _Body.GetComponentsInChildren<Transform>().Where(comp => comp.name.StartsWith("Set")).ToList();
            actList.ForEach(act =>
            {
                var go = pooler.Get(false);
                go.transform.SetParent(act.transform, false);
                go.transform.localPosition = Vector3.zero;
                go.transform.localRotation = Quaternion.identity;

                _ListEnemy.Add(go);

                // The flag stays set while the enemy rides in its slot and is cleared when
                // ActionDivision releases it.
                go.GetComponent<EnemyProvider>().IsDivisionType = true;

                var dt = go.GetComponent<IDeliveryEnemyParameter>();
                dt?.SetDataEnemy(_DivisionDataNo);

                var param = dt?.GetEnemyParameter();
                // The slot's shooter gets the enemy's Vitality as shell damage and the enemy's
                // Score, both read after SetDataEnemy has loaded _DivisionDataNo.
                var shellParam = new ShellEmParameter()
                {
                    Damage = param.Vitality,
                    Score = param.Score
                };

                var shooter = act.GetComponentInChildren<Shooter>(true);
                shooter?.transform.SetParent(go.transform);
                shooter?.GetComponent<IDeliveryShellEmParameter>().SetDelivaryShellParameter(shellParam);

                // On release, the carried shooter runs DeadAction if it has an action director or
                // is destroyed if it has none, and then the enemy returns to the pool.
                go?.GetComponent<IPooler>()?.Activation(() =>
                {
                    var director = shooter?.GetComponent<IActionDirector>();
                    director?.DeadAction();
                    if (shooter != null && director == null) Destroy(shooter.gameObject);
                    pooler.Free(go);
                });
            });
        }

        protected override void PreInvalidation()
        {
            // Vitality is read before the base call so that the death check uses the value from
            // when invalidation began.
            var hp = _Vitality;
            base.PreInvalidation();

            if (_IsGameOver)
            {
                _ListEnemy.ForEach(e => e.GetComponent<IPooler>().Invalidation());
                _ListEnemy.Clear();
            }
            else if (_DivisionStartType == DivisionStartType.Death && !IsOuterScreen() && (hp <= 0))
            {
                // Division on death needs the Death type, the group still on screen and vitality
                // at or below zero; every other case frees the children.
                ActionDivision();
            }
            else
            {
                _ListEnemy.ForEach(e => e.GetComponent<IPooler>().Invalidation());
                _ListEnemy.Clear();
            }

            _IsGameOver = false;
        }

        protected override void NotifyDamage()
        {
            base.NotifyDamage();

            switch (_DivisionStartType)
            {
                // A OneHit group divides on the first damage notice and disappears without waiting
                // for its vitality to run out.
                case DivisionStartType.OneHit:
                    ActionDivision();
                    Dissapear(false);
                    break;
                default:
                    break;
            }
        }

        private void ActionDivision()
        {
            if (_DivisionAction == null)
            {
                _ListEnemy.ForEach(e => e.GetComponent<IPooler>().Invalidation());
                _ListEnemy.Clear();
                return;
            }

            // Each child gets its own component from the division generator and moves under the
            // group's parent while keeping its world position. It also gets its physics, its
            // shooter and its normal enemy status back.
            _ListEnemy.ForEach(go =>
            {
                // コピーしなければアクティベートのメソッドのところでアクションのデータが差し替えられて、2週目以降分裂敵の
                // パターンがおかしくなります。
                var data = _DivisionAction.GetActionData();
                var action = _DivisionAction.AddComponent(go);
                action?.SetData(data);
                go.transform.SetParent(transform.parent, true);
                go.GetComponent<IAction>().StartAction();
                go.GetComponent<Rigidbody2D>().simulated = true;
                go.GetComponentInChildren<Shooter>(true)?.gameObject.SetActive(true);
                go.GetComponent<EnemyProvider>().IsDivisionType = false;

                // 分裂パターンが後にシーンを切り替えた時に前方、後方でルート切り替えするようにしてるのだけど
                // アクションデータとして変更を渡しても戻ってこないっぽいので無理やり設定してしまう。
                var adjust = go.GetComponent<ActionAdjustDir>();
                if (adjust != null)
                {
                    adjust.StartAction();
                    adjust.IsBack = _IsBackward;
                }
            });
            // Cleared so that the group's later PreInvalidation does not send released enemies
            // back to the pool.
            _ListEnemy.Clear();
        }

        private enum DivisionStartType
        {
            OneHit,
            Death,
        }
    }
}
