/*
 * Plain data holders: one carries a hit's damage, target ID and hit position, the other an enemy's
 * vitality and score.
 */
using UnityEngine;

namespace LansaNo.App {
    public class DamageParameter {
        public CustomInteger Damage { get; set; } // 攻撃力
        public int HitID { get; set; } // 被攻撃者ID
        public Vector2 HitPos { get; set; } // 攻撃が当たった場所
    }

    public class EnemyParameter {
        public CustomInteger Vitality { get; set; } // 耐久力
        public CustomInteger Score { get; set; } // 得点
    }
}
