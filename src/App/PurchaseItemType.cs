namespace LansaNo.App
{
	/// <summary>
	/// 課金アイテムの種類
	/// </summary>
	public enum PurchaseItemType
	{
		/// <summary>
		/// Grants gacha tickets, which the save data counts in GachaTicket.
		/// </summary>
		GachaTicket,	// ガチャチケット
		EnhancementAll,	// 全武器強化
	}
}
