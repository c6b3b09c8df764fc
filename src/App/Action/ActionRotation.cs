/*
 * Spins the child named Body at _Speed degrees per second from a random starting angle, and resets
 * its rotation when the action finishes.
 */
using UnityEngine;
using UnityEngine.Events;
using LansaNo.Core;

namespace LansaNo.App.Action
{
    public class ActionRotation : LansaNo.Utility.ActionBase, IActionEnemy
    {
        [SerializeField] private float _Speed = 0f;
        public void StartAction()
        {
            var target = gameObject.FindObject("Body");
            // Integer Random.Range excludes 180, so the start is 0 to 179 degrees.
            target.transform.eulerAngles = new Vector3(0f, 0f, Random.Range(0, 180));
            _Update = () => { target.transform.Rotate(0f, 0f, _Speed * Time.deltaTime); };
        }

        public void FinishAction()
        {
            var target = gameObject.FindObject("Body");
            target.transform.rotation = Quaternion.identity;
        }
    }
}
