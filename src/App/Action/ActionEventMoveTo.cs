/*
 * On its event, tweens the object by _Offset, turned by its local rotation, over _Sec after
 * _Delay. ActionStart returns it to the local position saved in Awake.
 */
using UnityEngine;

namespace LansaNo.App.Action
{
	//===========================
	// ActionEventMoveTo
	//===========================
	public class ActionEventMoveTo : ActionEventBase
	{
		[SerializeField] Vector2 _Offset = Vector2.zero;
		[SerializeField] float _Sec = 0.3f;
		[SerializeField] float _Delay = 0f;

		Vector3 _DefaultLocalPos;

		//----------------------------
		void Awake()
		{
			_DefaultLocalPos = transform.localPosition;
		}

		//----------------------------
		protected override void ActionStart()
		{
			base.ActionStart();

			transform.localPosition = _DefaultLocalPos;
		}

		//----------------------------
		protected override void OnEvent()
		{
			// The target is taken from the current position, so each Shot event adds one more
			// offset.
			LeanTween.moveLocal( gameObject, transform.localPosition + ( transform.localRotation * (Vector3)_Offset ), _Sec ).setDelay( _Delay );
		}
	}
}
