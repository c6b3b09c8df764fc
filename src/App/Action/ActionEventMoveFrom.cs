/*
 * Makes the object slide in. On its event it jumps away by _Offset, turned by its local rotation,
 * then tweens back to the rest position saved in Awake after _AppearDelay. ActionStart puts it
 * back at rest.
 */
using UnityEngine;

namespace LansaNo.App.Action
{
	//===========================
	// ActionEventMoveFrom
	//===========================
	public class ActionEventMoveFrom : ActionEventBase
	{
		Vector3 _DefaultPos;

		[SerializeField] Vector2 _Offset = Vector2.zero;
		[SerializeField] float _AppearSec = 0.3f;
		[SerializeField] float _AppearDelay = 1f;

		//----------------------------
		void Awake()
		{
			_DefaultPos = transform.localPosition;
		}

		//----------------------------
		protected override void ActionStart()
		{
			base.ActionStart();

			transform.localPosition = _DefaultPos;
		}

		//----------------------------
		protected override void OnEvent()
		{
			var pos = _DefaultPos;

			// For example, an offset of (2,0) with a 90 degree local z rotation shifts the object
			// by (0,2).
			transform.localPosition += transform.localRotation * (Vector3)_Offset;

			LeanTween.moveLocal( gameObject, pos, _AppearSec ).setDelay( _AppearDelay );
		}
	}
}
