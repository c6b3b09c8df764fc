using System;
using System.IO;
using System.Linq;
using System.Reflection;
using LansaNo.App;
using UnityEngine;
using Xunit;

namespace Tests
{
	/// 出荷データ (src/Assets/Scripts/App/Data/*.json) で WeaponManager の曲線を確かめる
	public class WeaponDataTests
	{
		/// データファイルをアセットに読む
		static T Load<T>() where T : ScriptableObject
		{
			var asset = ScriptableObject.CreateInstance<T>();
			JsonUtility.FromJsonOverwrite(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Assets/Scripts/App/Data", typeof(T).Name + ".json")), asset);
			return asset;
		}

		static void Set(object target, string field, object value)
		{
			target.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(target, value);
		}

		public WeaponDataTests()
		{
			Host.Reset();
			AppLanguage.Language = SystemLanguage.Japanese;
			var manager = new GameObject("WeaponManager").AddComponent<WeaponManager>();
			Set(manager, "_DataWeapon", Load<DataWeapon>());
			Set(manager, "_DataWeaponBasic", Load<DataWeaponBasic>());
			Set(manager, "_DataWeaponOrbit", Load<DataWeaponOrbit>());
			Set(manager, "_DataWeaponSpecial", Load<DataWeaponSpecial>());
			Set(manager, "_ShellData", Load<DataShell>());
		}

		// weapon 98: ダメージ = Lv^2 * (2 - 1) + 10, コスト = Lv^2 * 10 + 10
		[Theory]
		[InlineData(1UL, 11, 3, 20)]
		[InlineData(10UL, 110, 21, 1010)]
		public void FirstWeaponFollowsTheCurves(ulong lv, int damage, int nextDamage, int nextCost)
		{
			var p = WeaponManager.GetWeaponData(TutorialWeapon.FirstWeaponNo, lv);
			Assert.Equal(damage, (int)p.Damage);
			Assert.Equal(nextDamage, (int)p.NextDamage);
			Assert.Equal(nextCost, (int)p.NextCost);
			Assert.Equal(damage * 5, (int)p.SpDamage);
			Assert.Equal(("ノーマル", "ショット"), (p.Name1, p.Name2));
			Assert.Equal((1, "Single", 10), (p.Shell.No, p.Orbit.Name, p.SpShell.No));
		}

		[Fact]
		public void CostSumIsTheSumOfTheNextCosts()
		{
			ulong add = 3;
			Assert.Equal(260 + 370 + 500, (int)WeaponManager.GetCostSum(5, ref add, 1000000));
			Assert.Equal(3UL, add);

			// 足りなければ 1/10 ずつ減らす: Lv1 から 10 段 = 3950
			add = 100;
			Assert.Equal(3950, (int)WeaponManager.GetCostSum(1, ref add, 3950));
			Assert.Equal(10UL, add);
		}

		[Fact]
		public void ShippedDataFilesLoadIntoTheirAssets()
		{
			var weapons = Load<DataWeapon>().WeaponList;
			Assert.Contains(weapons, w => w.No == TutorialWeapon.GachaFirstWeaponNo);
			Assert.All(Enum.GetValues(typeof(Rarity)).Cast<Rarity>(), r => Assert.True(weapons.Count(w => w.Rarity == r) >= 3));
			Assert.Equal(3, Load<DataGacha>().Probability.Length);
			Assert.Equal(2, Load<DataGacha>().PurchaseList.Count);
			Assert.All(Load<DataLevelDesign>().LevelDesign, s => Assert.True(s.PhaseList.Last().IsBoss));
			Assert.Contains(Load<DataEnemy>().EnemyList, e => e.IsBoss);
			Assert.Equal(0.1f, Load<DataGame>().ScoreToCoinRate);
			Assert.Equal(3, Load<DataSystem>().AdInterstitialInterval);
		}
	}
}
