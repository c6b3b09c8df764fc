/*
 * Checks WeaponManager's level curves and cost sums, and what the shipped data files hold. The
 * constructor resets the host and puts each data asset into a fresh WeaponManager's private fields
 * through MainScene.Set, so the static WeaponManager calls read the shipped data.
 */
using System;
using System.Linq;
using LansaNo.App;
using UnityEngine;
using Xunit;

namespace Tests
{
	/// 出荷データ (src/App/Data/*.json) で WeaponManager の曲線を確かめる
	public class WeaponDataTests
	{
		public WeaponDataTests()
		{
			Host.Reset();
			AppLanguage.Language = SystemLanguage.Japanese;
			var manager = new GameObject("WeaponManager").AddComponent<WeaponManager>();
			MainScene.Set(manager, "_DataWeapon", MainScene.Data<DataWeapon>());
			MainScene.Set(manager, "_DataWeaponBasic", MainScene.Data<DataWeaponBasic>());
			MainScene.Set(manager, "_DataWeaponOrbit", MainScene.Data<DataWeaponOrbit>());
			MainScene.Set(manager, "_DataWeaponSpecial", MainScene.Data<DataWeaponSpecial>());
			MainScene.Set(manager, "_ShellData", MainScene.Data<DataShell>());
		}

		// weapon 98: ダメージ = Lv^2 * (2 - 1) + 10, コスト = Lv^2 * 10 + 10
		[Theory]
		[InlineData(1UL, 11, 3, 20)]
		[InlineData(10UL, 110, 21, 1010)]
		public void FirstWeaponFollowsTheCurves(ulong lv, int damage, int nextDamage, int nextCost)
		{
			var p = WeaponManager.GetWeaponData(TutorialWeapon.FirstWeaponNo, lv);
			Assert.Equal(damage, (int)p.Damage);
			// NextDamage is the rise to the next level: at Lv 1 it is 14 - 11 = 3, and at Lv 10 it
			// is 131 - 110 = 21.
			Assert.Equal(nextDamage, (int)p.NextDamage);
			// NextCost is the curve taken at the current level: 1*10 + 10 = 20, and 100*10 + 10 =
			// 1010.
			Assert.Equal(nextCost, (int)p.NextCost);
			Assert.Equal(damage * 5, (int)p.SpDamage);
			Assert.Equal(("ノーマル", "ショット"), (p.Name1, p.Name2));
			Assert.Equal((1, "Single", 10), (p.Shell.No, p.Orbit.Name, p.SpShell.No));
		}

		[Fact]
		public void CostSumIsTheSumOfTheNextCosts()
		{
			ulong add = 3;
			// From Lv 5, three level-ups cost 25*10+10, 36*10+10 and 49*10+10, and a large budget
			// leaves add unchanged.
			Assert.Equal(260 + 370 + 500, (int)WeaponManager.GetCostSum(5, ref add, 1000000));
			Assert.Equal(3UL, add);

			// 足りなければ 1/10 ずつ減らす: Lv1 から 10 段 = 3950
			add = 100;
			// 10 * (1 + 4 + ... + 100) + 10 * 10 = 3950, exactly the budget, so add drops from 100
			// to 10.
			Assert.Equal(3950, (int)WeaponManager.GetCostSum(1, ref add, 3950));
			Assert.Equal(10UL, add);
		}

		[Fact]
		public void ShippedDataFilesLoadIntoTheirAssets()
		{
			var weapons = MainScene.Data<DataWeapon>().WeaponList;
			Assert.Contains(weapons, w => w.No == TutorialWeapon.GachaFirstWeaponNo);
			// Every rarity must have at least three weapons.
			Assert.All(Enum.GetValues(typeof(Rarity)).Cast<Rarity>(), r => Assert.True(weapons.Count(w => w.Rarity == r) >= 3));
			Assert.Equal(3, MainScene.Data<DataGacha>().Probability.Length);
			Assert.Equal(2, MainScene.Data<DataGacha>().PurchaseList.Count);
			// The last phase of every stage is a boss phase.
			Assert.All(MainScene.Data<DataLevelDesign>().LevelDesign, s => Assert.True(s.PhaseList.Last().IsBoss));
			Assert.Contains(MainScene.Data<DataEnemy>().EnemyList, e => e.IsBoss);
			Assert.Equal(0.1f, MainScene.Data<DataGame>().ScoreToCoinRate);
			Assert.Equal(3, MainScene.Data<DataSystem>().AdInterstitialInterval);
		}
	}
}
