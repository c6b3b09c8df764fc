namespace LansaNo.App
{
	/// <summary>
	/// プレイヤーのデータ
	/// </summary>
	public class DataPlayer : DataBase
	{
	}
}
