using UnityEngine;

namespace LansaNo.App
{
	/// <summary>
	/// 武器のダメージと強化コストの曲線
	/// ダメージ = Lv^2 * (DamageRatio - DamageRatioSub) + Damage
	/// コスト = Lv^2 * CostRatio + CostInitValue
	/// </summary>
	public class DataWeaponBasic : ScriptableObject
	{
		/// <summary>ダメージ倍率 (DamageRatioType 毎)</summary>
		public float[] DamageRatio;
		/// <summary>ダメージ倍率から引く分 (DamageRatioType 毎)</summary>
		public float[] DamageRatioSub;
		/// <summary>ダメージの初期値</summary>
		public int Damage;
		/// <summary>強化コストの倍率</summary>
		public float CostRatio;
		/// <summary>強化コストの初期値</summary>
		public int CostInitValue;
	}
}
