/*
 * Point spawns add no offset, so enemies appear at the generator's own position.
 */
using UnityEngine;

namespace LansaNo.App.Action
{
    [System.Serializable]
    public class GeneratorPointData : ActionDataBase
    {
        public override Vector3 GetPos(ActionType actionType) { return Vector3.zero; }
    }
}
