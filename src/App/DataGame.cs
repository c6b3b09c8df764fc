using UnityEngine;

namespace LansaNo.App
{
	/// <summary>
	/// ゲーム全体の数値
	/// </summary>
	public class DataGame : ScriptableObject
	{
		/// <summary>スコアからコインへの換算率</summary>
		public float ScoreToCoinRate;
		/// <summary>チュートリアルでもらえるコイン</summary>
		public int TutorialCoin;
		/// <summary>プレゼントが出るプレイ回数の間隔</summary>
		public int PresentInterval;
		/// <summary>プレゼント(動画)のコイン倍率</summary>
		public float PresentCoinRatio;
		/// <summary>途中のフェーズから始めた時の得点補正 (スキップ得点をこの数で割った分ずつ加算)</summary>
		public int PhaseSkipScoreCorrectionNum;
	}
}
