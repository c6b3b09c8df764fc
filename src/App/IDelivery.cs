namespace LansaNo.App
{
	/// <summary>
	/// ダメージを受け取る 使われなかったダメージを返す
	/// </summary>
	public interface IDeliveryDamage
	{
		/// <summary>
		/// Returns the portion of the damage that this receiver did not consume.
		/// </summary>
		CustomInteger OnDamage(DamageParameter param);
	}

	/// <summary>
	/// 敵のパラメータを渡す
	/// </summary>
	public interface IDeliveryEnemyParameter
	{
		/// <summary>
		/// isUseExParameter defaults to false, so callers get the normal parameter set unless they
		/// ask for the other.
		/// </summary>
		EnemyParameter GetEnemyParameter(bool isUseExParameter = false);
		void SetDataEnemy(int no);
	}

	/// <summary>
	/// 自機弾のパラメータを受け取る
	/// </summary>
	public interface IDeliveryShellParameter
	{
		void SetDelivaryShellParameter(ShellParameter param);
	}

	/// <summary>
	/// 敵弾のパラメータを受け取る
	/// </summary>
	public interface IDeliveryShellEmParameter
	{
		void SetDelivaryShellParameter(ShellEmParameter param);
	}

	/// <summary>
	/// 武器のパラメータを受け取る
	/// </summary>
	public interface IDeliveryWeaponParameter
	{
		void SetDelivaryWeaponParameter(WeaponParameter param);
	}
}
