/*
 * Base for data-driven actions. SetData stores the data that StartAction later passes to the
 * subclass, and FinishAction clears the per-frame update.
 */
using System;
using UnityEngine;

namespace LansaNo.App.Action {
public abstract class ActionBase : LansaNo.Utility.ActionBase, IAction {
	private ActionDataBase _Data;

	public void SetData(ActionDataBase data) { _Data = data; }
	/// <summary>
	/// This is null until SetData has been called.
	/// </summary>
	public ActionConditionData GetConditionData() { return _Data == null ? null : _Data.ActionConditionData; }
	public bool CanChangeAction() { return IsChangeAction(); }

	public void StartAction() { StartAction(_Data); }
	public void FinishAction() { SetNothing(); }

	protected abstract void StartAction(ActionDataBase dataBase);
	protected virtual bool IsChangeAction() { return true; }
}
}
