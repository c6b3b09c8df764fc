namespace LansaNo.App
{
	/// <summary>
	/// ゲームの状態
	/// </summary>
	public enum GameStatus
	{
		/// <summary>
		/// Subscribers compare statuses by value; the tutorial waits for GameOver, Init and Retry.
		/// </summary>
		Init,		// 初期化
		Play,		// プレイ中
		GameOver,	// ゲームオーバー
		Retry,		// リトライ
	}

	/// <summary>
	/// ゲーム中のイベント
	/// </summary>
	public enum GameEvent
	{
		WaitTap,					// タップ待ち
		StageBoss,					// ステージボス出現
		StageClear,					// ステージクリア
		StageClearEventFinished,	// ステージクリア演出終了
		SpecialAttack,				// 必殺技
		SpecialAttackFinished,		// 必殺技終了
		Death,						// 自機がやられた
		BossAppear,					// ボス出現
		BossDissapear,				// ボス消滅
		TutorialFinished,			// チュートリアル終了
		ScenarioFinished,			// シナリオ終了
	}
}
