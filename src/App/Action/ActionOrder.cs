/*
 * Base for one-shot actions that a director starts through IActionOrder. Subclasses do their work
 * in StartAction and call Done when finished, and the director learns of this by polling IsDone.
 */
using UnityEngine;
using UnityEngine.Events;
using LansaNo.Utility;

namespace LansaNo.App.Action
{
    public abstract class ActionOrder : LansaNo.Utility.ActionBase, IActionOrder
    {
        [SerializeField] private StartType _StartType;
        [SerializeField] private float _StartDelay;
        private bool _IsFinishedActionOrder;

        protected abstract void StartAction();
        public void OrderAction() { StartAction(); }
        public void DoneAction() { Done(); }
        public bool IsDone() { return _IsFinishedActionOrder; }
        public StartType GetStartType() { return _StartType; }
        public float GetStartDelay() { return _StartDelay; }
        /// <summary>
        /// Clears the update, stops coroutines and sets the flag that IsDone reports.
        /// </summary>
        protected void Done()
        {
            SetNothing();
            StopAllCoroutines();
            _IsFinishedActionOrder = true;
        }
    }
}
