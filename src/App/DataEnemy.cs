using System.Collections.Generic;

namespace LansaNo.App
{
	/// <summary>
	/// 敵のデータ
	/// </summary>
	public class DataEnemy : DataBase
	{
		/// <summary>敵のリスト (No で引く)</summary>
		public List<EnemyData> EnemyList;
	}
}
