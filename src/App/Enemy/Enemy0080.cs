/*
 * Hides this object's sprite at start once the saved progress round is 1 or higher; with no save
 * data or round 0 it stays visible.
 */
using UnityEngine;
using LansaNo.Core;

namespace LansaNo.App.Enemy
{
    public class Enemy0080 : MonoBehaviour
    {
        private void Start()
        {
            var progressRound = SaveManager.Instance?.Game.ProgressRound;
            if (progressRound is null || progressRound.Value < 1)
            {
                return;
            }
                
            gameObject.GetSpriteRenderer().enabled = false;
        }
    }
}
