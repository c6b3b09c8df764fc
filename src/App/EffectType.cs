namespace LansaNo.App
{
	/// <summary>
	/// エフェクトの種類 (エフェクト番号)
	/// </summary>
	public enum EffectType
	{
		/// <summary>
		/// Values follow declaration order, so inserting an entry renumbers the ones after it.
		/// </summary>
		Kill,		// 撃破
		HitMark,	// ヒット
	}
}
