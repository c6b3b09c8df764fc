/*
 * Checks damage rules on pooled enemies and how normal and through shells behave on a hit. The
 * constructor boots a fresh scene for each test. Enemy sets up the enemy pool for one prefab,
 * takes an object, places it and activates it with a release callback that only deactivates it,
 * then runs one frame.
 */
using System.Linq;
using LansaNo.App;
using LansaNo.Utility;
using UnityEngine;
using Xunit;

namespace Tests
{
	/// 被弾の決まり (UnitEnemyBase.OnDamage) と貫通弾・通常弾
	public class UnitRulesTests
	{
		MainScene.Handles _Scene;

		public UnitRulesTests()
		{
			_Scene = StageTests.Boot();
			Host.Frame();
		}

		/// プールから出した敵を pos に置いて有効化
		UnitEnemyBase Enemy(string name, Vector3 pos)
		{
			var go = GameObject.FindGameObjectWithTag("Pooler/Enemy").GetComponent<PoolManager>().Setup(_Scene.Prefabs[name], 1).Get();
			go.transform.position = pos;
			go.GetComponent<IPooler>().Activation(() => go.SetActive(false));
			Host.Frame();
			return go.GetComponent<UnitEnemyBase>();
		}

		[Fact]
		public void OnDamageIgnoresARepeatedHitIdAndReturnsTheUnusedDamage()
		{
			var enemy = Enemy("Enemy0001", new Vector3(0f, 3f, 0f));
			Assert.Equal(new CustomInteger(10), enemy.VitalityMax);

			// The first hit with HitID 1 uses all 4 damage, so nothing is returned.
			Assert.Equal(new CustomInteger(0), enemy.OnDamage(new DamageParameter { Damage = 4, HitID = 1 }));
			// The same HitID again deals nothing and returns all 4 damage unused, leaving the rate
			// at 6/10.
			Assert.Equal(new CustomInteger(4), enemy.OnDamage(new DamageParameter { Damage = 4, HitID = 1 }));
			Assert.Equal(0.6f, enemy.VitalityRate, 3);

			// 20 damage against the 6 vitality left kills the enemy and returns 14 unused.
			Assert.Equal(new CustomInteger(14), enemy.OnDamage(new DamageParameter { Damage = 20, HitID = 2 }));
			Assert.True(enemy.IsDead);
			Assert.Equal(1, GameController.Instance.CrashedEnemyCount);
		}

		[Theory]
		[InlineData(ShellType.Normal, false)]
		[InlineData(ShellType.Through, true)]
		public void AThroughShellKeepsGoingANormalOneStops(ShellType type, bool goesOn)
		{
			var enemy = Enemy("Enemy0002", new Vector3(0f, 3f, 0f));
			var shell = Object.Instantiate(_Scene.Prefabs["Shell" + type]);
			shell.transform.position = new Vector3(0f, -3f, 0f);
			var param = new ShellParameter
			{
				Damage = 5,
				Direction = Vector3.up,
				Data = new ShellData { Type = type, Life = 3f, Speed = 10f },
			};
			shell.GetComponents<IDeliveryShellParameter>().ToList().ForEach(d => d.SetDelivaryShellParameter(param));
			var finished = false;
			shell.GetComponent<IPooler>().Activation(() => finished = true);

			Assert.True(MainScene.Until(() => enemy.VitalityRate < 1f, 2f));
			Host.Seconds(0.3f);
			// A rate of 25/30 means Enemy0002 has 30 vitality and took exactly one 5-damage hit,
			// even after 0.3 more seconds of overlap.
			Assert.Equal(25f / 30f, enemy.VitalityRate, 3);
			// A through shell is still alive and more than 1 unit past the enemy, while a normal
			// shell has finished.
			Assert.Equal(goesOn, !finished);
			Assert.Equal(goesOn, shell.transform.position.y > enemy.transform.position.y + 1f);
		}
	}
}
