/*
 * Data holders for projectiles and weapons. ShellEmParameter carries a projectile's damage, score,
 * motion and lifetime. ShellParameter carries a shell's damage, direction, parent transform and
 * data. WeaponParameter holds a weapon's level, its linked data assets, and its current and
 * next-level damage, cost and DPS values.
 */
using UnityEngine;

namespace LansaNo.App {
    public class ShellEmParameter {
        public CustomInteger Damage { get; set; } // 攻撃力
        public CustomInteger Score { get; set; } // 得点
        public Vector3 Direction { get; set; } // 飛ぶ先
        public float Speed { get; set; } // スピード
        public bool IsDeceleration { get; set; } // 弾は減速する？
        public float MinimumSpeed { get; set; } // 弾が減速したときの最小の速度
        public float DecelerationSpeedSec { get; set; } // 1秒間のスピードの減速レート
        /// <summary>
        /// Defaults to 10f when not set.
        /// </summary>
        public float Life { get; set; } = 10f; // ライフ
    }

    public class ShellParameter {
        public CustomInteger Damage { get; set; } // ダメージ
        public Vector3 Direction { get; set; } // 方向
        public Transform Parent { get; set; } // シールドの場合に必要な親
        public ShellData Data { get; set; } // ShellData
    }

    public class WeaponParameter {
        /// <summary>
        /// GameController refuses enhancements that would push this level to ulong.MaxValue.
        /// </summary>
        public ulong Lv { get; set; } // 現在のレベル
        public string Name1 { get; set; } // 武器の名前1
        public string Name2 { get; set; } // 武器の名前2
        /// <summary>
        /// Weapon.No is the key GameController uses to match the weapon list, equipment entries and
        /// saved weapons.
        /// </summary>
        public WeaponData Weapon { get; set; } // 武器
        public ShellData Shell { get; set; } // ダメージアイテム
        public OrbitData Orbit { get; set; } // 軌道
        public SpecialData Special { get; set; } // スペシャル
        public ShellData SpShell { get; set; } // スペシャルのダメージアイテム

        public CustomInteger Damage { get; set; } // 攻撃力
        public CustomInteger NextDamage { get; set; } // 次のLvの攻撃力
        public CustomInteger NextCost { get; set; } // 次のLvまでのコスト
        public CustomInteger Dps { get; set; } // DPS
        public CustomInteger SpDamage { get; set; } // スペシャルの攻撃力

        public WeaponParameter() { }
    }
}
