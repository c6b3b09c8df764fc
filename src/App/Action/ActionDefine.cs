using UnityEngine;

namespace LansaNo.App.Action
{
	//===========================
	// ActionDefine
	//===========================
	public class ActionDefine
	{
	}
}
