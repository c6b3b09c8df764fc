using UnityEngine;

namespace LansaNo.App.Action.Shell
{
	/// <summary>
	/// 親を回転させるだけのコンポーネント
	/// </summary>
	public class ShellParentRotation : MonoBehaviour
	{
	}
}
