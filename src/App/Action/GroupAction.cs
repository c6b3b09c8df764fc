using UnityEngine;

namespace LansaNo.App.Action
{
	/// <summary>
	/// 複数のアクションを呼び出せる
	/// </summary>
	public class GroupAction : MonoBehaviour
	{
	}
}
