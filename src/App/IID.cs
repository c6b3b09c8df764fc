namespace LansaNo.App
{
	/// <summary>
	/// 識別番号を発行する
	/// </summary>
	public interface IID
	{
		/// <summary>
		/// Returns the identification number issued for this object.
		/// </summary>
		int GetID();
	}
}
