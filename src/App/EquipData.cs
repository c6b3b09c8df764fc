/*
 * Pairs an equipment slot number with the weapon parameters held there.
 */
using UnityEngine;

namespace LansaNo.App
{
    public class EquipData
    {
        public int Slot { get; set; }
        public WeaponParameter WeaponParameter { get; set; }
    }
}
