/*
 * Runs the IActionOrder components on its own object. Start collects them, and polling begins at
 * once, after _Delay, or only when DeadAction is called, depending on the director type. Each
 * frame, orders not yet started count up their own timer and start according to their start type,
 * and started orders are polled until they report done. When every order is done, polling stops
 * and a Dead-type director destroys its object.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using LansaNo.Core;
using LansaNo.Utility;

namespace LansaNo.App.Action
{
    public class GenerateDirector : LansaNo.Utility.ActionBase, IActionDirector
    {
        /// <summary>
        /// Per-order bookkeeping: Timer counts only until the order starts, and IsDone is copied
        /// from the order once it has started.
        /// </summary>
        private class ActionOrderData
        {
            public bool IsStarted { get; set; }
            public bool IsDone { get; set; }
            public IActionOrder Order { get; set; }
            public float Timer { get; set; }
        }

        public enum DirectorType
        {
            Immediately,
            Time,
            Dead,
        }
        [SerializeField] private DirectorType _DirectorType;
        [SerializeField] private float _Delay;
        private System.Collections.Generic.List<ActionOrderData> _OrderList = new System.Collections.Generic.List<ActionOrderData>();

        private void Start()
        {
            var orders = GetComponents<IActionOrder>().ToList();
            orders.ForEach(order =>
            {
                var data = new ActionOrderData();
                _OrderList.Add(data);
                data.Order = order;
            });

            switch (_DirectorType)
            {
                case DirectorType.Immediately:
                    StartOrder();
                    break;
                case DirectorType.Time:
                    DelayAction(_Delay, () => { StartOrder(); });
                    break;
            }
        }

        private void StartOrder()
        {
            _Update = () =>
            {
                _OrderList?.ForEach(o =>
                 {
                     if (o.IsDone)
                         return;
                     if (o.IsStarted)
                     {
                         o.IsDone = o.Order.IsDone();
                         return;
                     }

                     o.Timer += Time.deltaTime;
                     var isStart = false;
                     // Only Immediately and Time set isStart; an order with any other start type
                     // is never started here.
                     switch (o.Order.GetStartType())
                     {
                         case StartType.Immediately: isStart = true; break;
                         case StartType.Time: isStart = o.Timer >= o.Order.GetStartDelay(); break;
                     }
                     if (isStart)
                     {
                         o.Order.OrderAction();
                         o.IsStarted = true;
                     }
                 });
                // This is also true for an empty list, so a director with no orders stops on its
                // first update.
                if (!_OrderList.Where(o => !o.IsDone).Any())
                {
                    SetNothing();
                    if(_DirectorType == DirectorType.Dead)
                    {
                        DestroyImmediate(gameObject);
                    }
                }
            };
        }

        public void DeadAction()
        {
            var enemy = GetComponentInParent<EnemyProvider>();
            // A Dead director detaches from its parent, so it outlives the dying enemy, and then
            // runs its orders. In every other case it is destroyed immediately.
            if(_DirectorType == DirectorType.Dead && !IsOuterScreen() && gameObject.activeSelf && enemy.IsDead)
            {
                transform.SetParent(null);
                StartOrder();
            }
            else
            {
                DestroyImmediate(gameObject);
            }
        }
    }
}
