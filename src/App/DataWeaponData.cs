/*
 * Defines serializable records for weapons, barrels, orbits and specials, and a singleton manager
 * that joins them into a WeaponParameter. GetWeaponData finds a weapon by number and uses its
 * ShellNo, OrbitName and Special index to fetch the matching shell, orbit and special. It then
 * derives damage, next-level gain, cost, DPS and special damage in a fixed order, because later
 * values read fields set earlier. Damage and upgrade cost both grow with the square of the level.
 * GetCostSum totals the cost over a range of levels with a closed-form sum of squares, and shrinks
 * that range by tenths when it exceeds a coin limit.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using LansaNo;
using LansaNo.Core;
using System.Linq;

namespace LansaNo.App
{
	/// <summary>
	/// 1発毎の初期データ
	/// </summary>
	[Serializable]
	public class WeaponData
	{
		public WeaponData() { }

		public int No; //ID
		public string Name;
		public string Name_en;
		public GameObject PrefabShell;
		public int ShellNo;
		public string OrbitName;
		public Rarity Rarity;
		public SpecialType Special;
		public float IntervalShot;
		public DamageRatioType DamageRatio;
		public float Scale;
	    /// <summary>
	    /// Every language other than Japanese falls back to Name_en.
	    /// </summary>
	    public string WeaponName => AppLanguage.Language == SystemLanguage.Japanese ? Name : Name_en;
	}

	[Serializable]
	public class BarrelData
	{
		public BarrelData() { }

		public float Angle;
		public Vector2 Offset;
	}

	[Serializable]
	public class OrbitData
	{
		public OrbitData() { }

		public string Name;
		public WeaponActionType WeaponAction;
		public float Angle;
		public float Speed;
		public List<BarrelData> Barrel;
	}


	/// <summary>
	/// 特殊効果
	/// </summary>
	[Serializable]
	public class SpecialData
	{
		public SpecialData() { }

		public string Name;
		public int GaugeEnemyNum = 30;
		public GameObject PrefabWeapon;
		public GameObject PrefabShell;
		public int ShellNo;
		public float DamageRate; //ゲージ満タン時の与ダメージ倍率
		public List<float> GaugeCountRate; //ゲージ上昇倍率
		public int ShotNum;
		public float IntervalShot;
	}


	/// <summary>
	/// 武器リストマネージャー
	/// </summary>
	public class WeaponManager : Singleton<WeaponManager>
	{
		[SerializeField]
		private DataWeapon _DataWeapon = null;

		[SerializeField]
		private DataWeaponBasic _DataWeaponBasic = null;

		[SerializeField]
		private DataWeaponOrbit _DataWeaponOrbit = null;

		[SerializeField]
		private DataWeaponSpecial _DataWeaponSpecial = null;

		[SerializeField]
		private DataShell _ShellData = null;

		public static WeaponParameter GetWeaponData(int no, ulong lv)
		{
			var param = new WeaponParameter();
			param.Lv = lv;
			// FirstOrDefault yields null when no entry matches, and the lines below read
			// param.Weapon's fields, so the number must exist in WeaponList.
			param.Weapon = Singleton<WeaponManager>.Instance._DataWeapon.WeaponList.Where(data => data.No == no).FirstOrDefault();
			param.Shell = Singleton<WeaponManager>.Instance._ShellData.ShellList.Where(data => data.No == param.Weapon.ShellNo).FirstOrDefault();
			param.Orbit = Singleton<WeaponManager>.Instance._DataWeaponOrbit.Orbit.Where(data => data.Name.Equals(param.Weapon.OrbitName)).FirstOrDefault();
			// Special is indexed by the enum's integer value, so the Special list must follow the
			// order of SpecialType.
			param.Special = Singleton<WeaponManager>.Instance._DataWeaponSpecial.Special[(int)param.Weapon.Special];
			param.SpShell = Singleton<WeaponManager>.Instance._ShellData.ShellList.Where(data => data.No == param.Special.ShellNo).FirstOrDefault();
			// Damage must be set before GetSpDamage, which reads param.Damage; Shell and Orbit
			// must be set before GetDps.
			param.Damage = Singleton<WeaponManager>.Instance.GetDamage(param.Lv, param.Weapon.DamageRatio);
			param.NextDamage = Singleton<WeaponManager>.Instance.GetNextDamage(param);
			param.NextCost = Singleton<WeaponManager>.Instance.GetNextCost(param.Lv, 1);
			param.Dps = Singleton<WeaponManager>.Instance.GetDps(param);
			param.SpDamage = Singleton<WeaponManager>.Instance.GetSpDamage(param);

			// The display name splits at its first space, so "Mega Cannon X" gives Name1 "Mega"
			// and Name2 "Cannon X"; with no space, Name2 stays unset.
			var str = param.Weapon.WeaponName;
			var nIndex = str.IndexOf(" ");
			if(nIndex >= 0)
			{
				param.Name1 = str.Substring(0, nIndex);
				param.Name2 = str.Substring(nIndex + 1);
			}
			else
			{
				param.Name1 = str;
			}

			return param;
		}

		/// <summary>
		/// ダメージ取得(1発毎のダメージ)
		/// 2次関数
		/// </summary>
		/// <param name="lv">武器強化レベル</param>
		private CustomInteger GetDamage(ulong lv, DamageRatioType ratio)
		{
			// Damage is lv² × (ratio − sub) + base; for lv 3, ratio 5, sub 1 and base 10 this
			// gives 9·5 − 9·1 + 10 = 46.
			var tmpLv = CustomInteger.Pow((System.Numerics.BigInteger)lv, 2);
			var ratioValue = _DataWeaponBasic.DamageRatio[(int)ratio];
			var addValue = _DataWeaponBasic.Damage;
			var subValue = _DataWeaponBasic.DamageRatioSub[(int)ratio];
			return tmpLv * ratioValue - (tmpLv * subValue) + addValue;
		}

		/// <summary>
		/// 次のレベルのダメージ増加量
		/// </summary>
		private CustomInteger GetNextDamage(WeaponParameter param)
		{
			// The gain is damage at lv+1 minus damage at lv; with the numbers above, going from 3
			// to 4 gives (16·4 − 16 + 10) − 46 = 28.
			var nextDamage = GetDamage(param.Lv + 1, param.Weapon.DamageRatio);
			return nextDamage - GetDamage(param.Lv, param.Weapon.DamageRatio);
		}

		/// <summary>
		/// 強化コスト
		/// </summary>
		/// <param name="lv">武器強化レベル</param>
		/// <param name="add">追加でレベルを上げたい数値</param>
		/// <returns>上げるために必要なコイン枚数</returns>
		public CustomInteger GetNextCost(ulong lv, ulong add)
		{
			// Cost is lv² × CostRatio + CostInitValue; for lv 4, ratio 2 and init 5 this is 37.
			var tmpLv = CustomInteger.Pow((System.Numerics.BigInteger)lv, 2);
			return tmpLv * _DataWeaponBasic.CostRatio + _DataWeaponBasic.CostInitValue;
		}

		private CustomInteger GetDps(WeaponParameter param)
		{
			//砲台数
			var num = param.Orbit.Barrel.Count;

			//アクションタイプで時間がかわる
			float sec = 0.1f;
			// Beam-style shells hit repeatedly at the shell's IntervalHit, while every other type
			// uses the weapon's firing interval.
			switch (param.Shell.Type)
			{
			case ShellType.Laser:
			case ShellType.Reflection:
			case ShellType.BothSideLaser:
			case ShellType.FullScreen:
				{
					sec = param.Shell.IntervalHit;
					break;
				}
			default:
				{
					sec = param.Weapon.IntervalShot;
					break;
				}
			}
			// Attacks per second; an interval of 0.25 gives 4.
			var attackCount = 1.0f / sec;

			// DPS is damage × barrel count × attacks per second, so 46 damage, 3 barrels and 4 per
			// second give 552.
			return GetDamage(param.Lv, param.Weapon.DamageRatio) * (CustomInteger)num * attackCount;
		}
		
		private CustomInteger GetSpDamage(WeaponParameter param)
		{
			// Special damage is the normal per-shot damage scaled by the special's DamageRate.
			return param.Damage * param.Special.DamageRate;
		}

		/// <summary>
		/// 設定しているPrefabがnullではないデータのリストを返す
		/// </summary>
		public static List<WeaponData> GetValidWeaponData()
		{
			return Singleton<WeaponManager>.Instance._DataWeapon
				.WeaponList
				.Where(w => w.PrefabShell != null)
				.ToList();
		}

		/// <summary>
		/// 武器強化コスト合計値を算出するメソッド入れ子構造の階乗がコストの為、解析解で解いた等差数列の一般項で合計値を算出
		/// </summary>
		public static CustomInteger GetCostSum(ulong lv, ref ulong add, CustomInteger limitcoin)
		{
			// getLastValue(x) equals the sum of GetNextCost(k) for k = 1..x, using Σk² =
			// x(x+1)(2x+1)/6. The cost of levels lv through lv+add−1 is therefore F(lv+add−1) −
			// F(lv−1). For lv 2, add 2, ratio 1 and init 0, this is F(3) − F(1) = 14 − 1 = 13 = 4
			// + 9.
			CustomInteger lvValue = new CustomInteger((System.Numerics.BigInteger)lv);
			// Clamped to 0 so that level 0 never feeds −1 into the formula.
			CustomInteger n = CustomInteger.Max(lvValue - 1, (CustomInteger)0);

			CustomInteger anxValue = lvValue + add - 1;

			System.Func<CustomInteger, CustomInteger> getLastValue = (x) =>
				{
					CustomInteger returnValue = (x * (x + 1) * ((2 * x) + 1)) / (CustomInteger)6;
					returnValue *= Singleton<WeaponManager>.Instance._DataWeaponBasic.CostRatio;
					returnValue += x * Singleton<WeaponManager>.Instance._DataWeaponBasic.CostInitValue;
					return returnValue;
				};

			CustomInteger lvlast = getLastValue(n);
			CustomInteger anxlast = getLastValue(anxValue);
			CustomInteger costSum = CustomInteger.Max(anxlast - lvlast, (CustomInteger)0);
			// Over the limit, add drops to a tenth and never below 1, for example 250 → 25 → 2 →
			// 1. Because add is passed by ref, the caller receives the reduced count. Once add
			// reaches 1 the loop stops and returns that cost even if it is still over the limit.
			if (costSum > limitcoin)
			{
				//int回りそうなので
				//add/10にして再度トライ
				//それでも足りない場合はただの1になった時にreturnする
				while (add > 1)
				{
					add = add / 10;
					add = add == 0 ? (ulong)1 : add;
					anxlast = getLastValue(lvValue + add - 1);
					costSum = CustomInteger.Max(anxlast - lvlast, (CustomInteger)0);
					if (costSum <= limitcoin)
					{
						break;
					}
				}
			}
			return costSum;
		}
	}

}
