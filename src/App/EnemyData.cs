using System;

namespace LansaNo.App
{
    /// <summary>
    /// Fields must stay public so that Unity serializes them. Renaming a field loses values already
    /// stored under the old name.
    /// </summary>
    [Serializable]
    public class EnemyData
    {
        /// <summary>
        /// 番号
        /// </summary>
        public int No;

        /// <summary>
        /// 体力
        /// </summary>
        public int Vitality;

        /// <summary>
        /// スコア
        /// </summary>
        public int Score;

        /// <summary>
        /// シェルの体力倍率
        /// </summary>
        public float ShellVitalityRate;

        /// <summary>
        /// シェルの体力加点倍率
        /// </summary>
        public float ShellScoreRate;

        /// <summary>
        /// ボスフラグ。ボスは死んでもゲームが続く。ボス以外は死ぬとゲームオーバー
        /// </summary>
        public bool IsBoss;

        /// <summary>
        /// 拡張用：シェルの体力倍率
        /// </summary>
        public float ShellVitalityRateEx;

        /// <summary>
        /// 拡張用：シェルの体力加点倍率
        /// </summary>
        public float ShellScoreRateEx;
    }
}
