using UnityEngine;

namespace LansaNo.App
{
	/// <summary>
	/// ユニットが持つデータアセットのベース
	/// </summary>
	public class DataBase : ScriptableObject
	{
	}
}
