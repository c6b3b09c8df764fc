/*
 * Read-only façade over an enemy's PoolSetter and UnitEnemyBase. Both are fetched on first use and
 * cached, so other code reads pool size, vitality, score, death state and id from one place.
 */
using UnityEngine;
using LansaNo.Core;
using LansaNo.Utility;

namespace LansaNo.App.Action
{
    public class EnemyProvider : MonoBehaviour
    {
        private PoolSetter _PoolSetter;
        private UnitEnemyBase _UnitEnemyBase;

        private PoolSetter GetPoolSetter => _PoolSetter ?? (_PoolSetter = GetComponent<PoolSetter>());
        public int PoolNum => GetPoolSetter.Num;

        private UnitEnemyBase GetUnitEnemyBase => _UnitEnemyBase ?? (_UnitEnemyBase = GetComponent<UnitEnemyBase>());
        public float VitalityRate => GetUnitEnemyBase.VitalityRate;
        public CustomInteger VitalityMax => GetUnitEnemyBase.VitalityMax;
        public CustomInteger Score => GetUnitEnemyBase.Score;
        public bool IsDead => GetUnitEnemyBase.IsDead;
        public int Id => GetUnitEnemyBase.Id;
        /// <summary>
        /// The setter writes straight through to UnitEnemyBase.
        /// </summary>
        public bool IsDivisionType { get => GetUnitEnemyBase.IsDivisionType; set => GetUnitEnemyBase.IsDivisionType = value; }
    }
}
