/*
 * Checks SaveManager against a temporary persistent data path: values written by Save come back
 * after the manager is destroyed and created again, a game.bin with its first byte flipped loads
 * as defaults, and a first start copies system.bin from the internal folder.
 */
using System.IO;
using LansaNo.App;
using UnityEngine;
using Xunit;

namespace Tests
{
	/// セーブとロード
	public class SaveTests
	{
		static SaveManager Start()
		{
			var manager = new GameObject("SaveManager").AddComponent<SaveManager>();
			return manager;
		}

		static void Restart()
		{
			Object.Destroy(SaveManager.Instance.gameObject);
			// One frame runs after Destroy so the old manager is gone before the next Start.
			Host.Frame();
		}

		[Fact]
		public void DataSurviveARestartAndATamperedFileResets()
		{
			Host.Reset();
			Host.PersistentDataPath = Directory.CreateTempSubdirectory().FullName;
			var save = Start();
			save.Game.Coin = new CustomInteger("123456789012345678901234567890");
			save.GetWeaponData(98).Lv = 42;
			save.Save();
			Restart();

			save = Start();
			Assert.Equal("123456789012345678901234567890", save.Game.Coin.ToString());
			Assert.Equal(42UL, save.GetWeaponData(98).Lv);
			Restart();

			var path = Path.Combine(Host.PersistentDataPath, "game.bin");
			var bytes = File.ReadAllBytes(path);
			// Flipping every bit of the first byte corrupts the file; the expected result is
			// defaults, coin 0 and weapon 98 at level 1, not an error.
			bytes[0] ^= 0xff;
			File.WriteAllBytes(path, bytes);
			save = Start();
			Assert.Equal("0", save.Game.Coin.ToString());
			Assert.Equal(1UL, save.GetWeaponData(98).Lv);
		}

		[Fact]
		public void FirstStartCopiesTheSystemFileFromTheInternalStorage()
		{
			Host.Reset();
			Host.PersistentDataPath = Directory.CreateTempSubdirectory().FullName;
			var inside = Directory.CreateDirectory(Path.Combine(Host.PersistentDataPath, "internal")).FullName;
			File.WriteAllBytes(Path.Combine(inside, "system.bin"), new byte[] { 1, 2, 3 });
			Start();
			Assert.Equal(new byte[] { 1, 2, 3 }, File.ReadAllBytes(Path.Combine(Host.PersistentDataPath, "system.bin")));
		}
	}
}
