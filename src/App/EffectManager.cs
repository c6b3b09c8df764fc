/*
 * Exposes the shared effect system as this subclass and lets callers pass an EffectType, which it
 * casts to the integer index the base Activate takes.
 */
using UnityEngine;
using LansaNo.App.Action;
using LansaNo.Core;
using LansaNo.Core.Effect;

namespace LansaNo.App
{
    public class EffectManager : EffectSystem
    {
        public new static EffectManager Instance => (EffectManager) EffectSystem.Instance;

        public void Activate(EffectType type, Vector3 wpos, Transform parent = null)
        {
            base.Activate((int) type, wpos, parent);
        }
    }
}
