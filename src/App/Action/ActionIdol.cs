/*
 * Starts nothing and sets no update, so the object stays still.
 */
using UnityEngine;

namespace LansaNo.App.Action
{
	//===========================
	// ActionIdol
	//===========================
	public class ActionIdol : ActionBase, IAction
	{
		protected override void StartAction(ActionDataBase dataBase) { }
	}
}
