namespace LansaNo.App
{
	/// <summary>
	/// 弾の種類
	/// </summary>
	public enum ShellType
	{
		Normal,			// 直進
		Laser,			// レーザー
		Refraction,		// 屈折
		Reflection,		// 反射
		Through,		// 貫通
		BothSideLaser,	// 両側レーザー
		FullScreen,		// 全画面
	}

	/// <summary>
	/// レア度 (スプライト配列の添字)
	/// </summary>
	public enum Rarity
	{
		/// <summary>
		/// The order is the rarity sprite index, so reordering changes which sprite a weapon shows.
		/// </summary>
		R,
		SR,
		SSR,
	}

	/// <summary>
	/// 必殺技の種類 (DataWeaponSpecial.Special とスプライト配列の添字)
	/// </summary>
	public enum SpecialType
	{
		Sp0,
		Sp1,
		Sp2,
	}

	/// <summary>
	/// ダメージ上昇率の種類 (DataWeaponBasic.DamageRatio / DamageRatioSub の添字)
	/// </summary>
	public enum DamageRatioType
	{
		/// <summary>
		/// The order is the DamageRatio index, so reordering changes which ratio applies.
		/// </summary>
		Low,
		Middle,
		High,
	}

	/// <summary>
	/// 武器の動き
	/// </summary>
	public enum WeaponActionType
	{
		None,				// 固定
		Rotation,			// 回転 (WeaponActionRotation)
		RotationPingPong,	// 往復回転 (WeaponActionRotationPingPong)
	}
}
