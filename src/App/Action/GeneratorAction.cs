/*
 * Lets an ActionGenerator act as an IActionOrder: when ordered, it adds its action to this object,
 * sets the action's data and starts it.
 */
using UnityEngine;
using UnityEngine.Events;

namespace LansaNo.App.Action
{
    public class GeneratorAction : ActionGenerator, IActionOrder
    {
        public void OrderAction()
        {
            var actionData = GetActionData();
            var action = AddComponent(gameObject);
            action.SetData(actionData);
            action.StartAction();
        }
        public void DoneAction()
        {

        }

        /// <summary>
        /// Never reports done, so a director keeps polling it.
        /// </summary>
        public bool IsDone() { return false; }
        public StartType GetStartType() { return StartType.Immediately; }
        public float GetStartDelay() { return 0f; }
    }
}
