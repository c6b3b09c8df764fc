namespace LansaNo.App
{
	/// <summary>
	/// UIのイベント
	/// </summary>
	public enum UIEvent
	{
		/// <summary>
		/// Values are broadcast to subscribers through UIManager.SendEvent.
		/// </summary>
		Result,			// リザルト表示
		ResultEventEnd,	// リザルト演出終了
		ReturnResult,	// リザルトに戻る
		ShowGacha,		// ガチャ表示
		HideGacha,		// ガチャ非表示
		Present,		// プレゼント受け取り
	}
}
