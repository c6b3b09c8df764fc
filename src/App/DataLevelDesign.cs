using System;
using System.Collections.Generic;
using UnityEngine;

namespace LansaNo.App
{
	/// <summary>
	/// レベルデザイン (1周分のステージとフェーズ)
	/// </summary>
	public class DataLevelDesign : ScriptableObject
	{
		/// <summary>途中のフェーズから始める時の得点</summary>
		[Serializable]
		public class PhaseSkipData
		{
			/// <summary>
			/// Assigned to PhaseSkip when play starts at this phase and its index is above 0.
			/// </summary>
			public int Score;
		}

		/// <summary>フェーズ (敵編隊 1つ)</summary>
		[Serializable]
		public class PhaseData
		{
			/// <summary>編隊の名前</summary>
			public string Name;
			/// <summary>編隊のプレハブ (GenerateDirector)</summary>
			public GameObject Prefab;
			/// <summary>全滅させるまで次に進まない</summary>
			public bool IsAllKill;
			/// <summary>ボスのフェーズ (中ボス, ステージボス)</summary>
			public bool IsBoss;
			/// <summary>このフェーズから始める時の得点</summary>
			public PhaseSkipData Skip;
		}

		/// <summary>ステージ</summary>
		[Serializable]
		public class StageData
		{
			/// <summary>
			/// List order is the phase index used by saved progress and the phase gauge.
			/// </summary>
			public List<PhaseData> PhaseList;
		}

		/// <summary>ステージのリスト (最後まで進むと次の周回)</summary>
		public List<StageData> LevelDesign;
	}
}
