/*
 * Holds the game's save data, config flags and game progress, behind the SaveSystem base. The base
 * calls LoadJson with the stored JSON, which LitJson maps onto SaveData, and CompletedLoad then
 * fills in defaults. Other code reads and writes through Config and Game, which always resolve to
 * the current SaveData, so they see the replacement after a load or ResetSave.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using LitJson;
using LansaNo.Core;

namespace LansaNo.App
{
	/// <summary>
	/// セーブマネージャ
	/// </summary>
	public class SaveManager : SaveSystem
	{
		[Serializable]
		public class ConfigData
		{
			public bool IsSound { get; set; } = true;
			public bool IsReview { get; set; } = false;
		}

		[Serializable]
		public class GameData
		{
			public string Guid = string.Empty;
			public List<int> EquipWeaponNo { get; set; } = new List<int>();
			public List<WeaponData> WeaponList = new List<WeaponData>();
			public ScenarioData ScenarioFlag { get; set; } = new ScenarioData();
			public AdData Ad { get; set; } = new AdData();
			/// <summary>
			/// Score and Coin are stored as these strings. The properties build a new CustomInteger
			/// on each read, so changes to a returned value persist only when assigned back.
			/// </summary>
			public string ScoreString = "0";
			public string CoinString = "0";

			public GameData()
			{
				Score = 0;
				Coin = 0;
			}

			public CustomInteger Score
			{
				get { return new CustomInteger(ScoreString); }
				set { ScoreString = value.ToString(); }
			}

			public CustomInteger Coin
			{
				get { return new CustomInteger(CoinString); }
				set { CoinString = value.ToString(); }
			}

			/// <summary>
			/// One-based view of ProgressStageIndex: setting 3 stores 2, and setting 0 or less
			/// stores 0, which reads back as 1.
			/// </summary>
			public int ProgressStageNo
			{
				get { return ProgressStageIndex + 1; }
				set { ProgressStageIndex = Mathf.Max(value - 1, 0); }
			}

			public int ProgressPhaseNo
			{
				get { return ProgressPhaseIndex + 1; }
				set { ProgressPhaseIndex = Mathf.Max(value - 1, 0); }
			}

			public int PlayCount { get; set; }							// プレイ回数
			public int ProgressRound { get; set; }
			public int ProgressStageIndex { get; set; }
			public int ProgressPhaseIndex { get; set; }
			public bool BonusEnemyEncount { get; set; }
			public int BonusEnemyInterval { get; set; }
			public int PresentInterval { get; set; }
			public int Rank { get; set; }
			public int GachaTicket { get; set; }
			public int GachaCount { get; set; }
		}

		[Serializable]
		public class WeaponData
		{
			public int No { get; set; }
			public ulong Lv { get; set; } = 1;
		}

		[Serializable]
		public class ScenarioData
		{
			public int EventNo { get; set; } = 1;
			public List<string> TextId = new List<string>();
			public int Round { get; set; } = 1;
			public int StageNo { get; set; } = 1;
			public int PhaseNo { get; set; } = 1;
		}

		[Serializable]
		public class AdData
		{
			public int PopupCount;
			public int InterstitialCount;
		}

		[Serializable]
		public class SaveData : SaveSystem.SaveDataBase
		{
			public ConfigData Config = new ConfigData();
			public GameData Game = new GameData();
		}

		SaveData _SaveData = new SaveData();

		protected override string AesIV { get { return "YOUR_AES_IV_HERE"; } }
		protected override string AesKey { get { return "YOUR_AESKEY_HERE"; } }

		/// <summary>インスタンスプロパティ</summary>
		public static SaveManager Instance { get { return (SaveManager)Singleton<SaveSystem>.Instance; } }

		protected override SaveSystem.SaveDataBase _AppData => _SaveData;
		public ConfigData Config { get { return _SaveData.Config; } }
		public GameData Game { get { return _SaveData.Game; } }

		protected override void LoadJson(string json)
		{
			_SaveData = JsonMapper.ToObject<SaveData>(json);
		}

		protected override void CompletedLoad()
		{
			// Gives the player a Guid on first load; ranking posts use it as the UserId.
			if (string.IsNullOrEmpty(Game.Guid)) { Game.Guid = Guid.NewGuid().ToString(); }
			// An empty weapon list means fresh data: the first weapon is equipped, and a level 1
			// WeaponData is created for every equipped number.
			if (Game.WeaponList.Count == 0)
			{
				Game.EquipWeaponNo.Add(TutorialWeapon.FirstWeaponNo);
				Game.EquipWeaponNo.ToList().ForEach(no => { Game.WeaponList.Add(new WeaponData() { No = no }); });
			}
			if (Game.EquipWeaponNo.Count > 3)
			{
				// Keeps at most three equipped weapons: RemoveAt(c--) followed by c++ leaves c at
				// 3, so index 3 is removed until the count is 3.
				for (int c = 3; c < Game.EquipWeaponNo.Count; c++) { Game.EquipWeaponNo.RemoveAt(c--); }
			}
		}

		protected override void CompletedSave()
		{

		}

		/// <summary>
		/// 武器データの取得
		/// </summary>
		/// <param name="no">ＩＤ</param>
		public WeaponData GetWeaponData(int no)
		{
			return Game.WeaponList.Where(data => data.No == no).FirstOrDefault();
		}

		/// <summary>
		/// セーブデータのデフォルト値を再設定
		/// </summary>
		public void ResetSave()
		{
			_SaveData.Config = new ConfigData();
			_SaveData.Game = new GameData();
			_SaveData.Game.ScenarioFlag.EventNo = 1;
			// Because the Guid was cleared, this gives the reset data a new Guid and the starter
			// weapon.
			CompletedLoad();									// 初期値補正
		}

	}
}
