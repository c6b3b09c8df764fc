/*
 * On its event, overwrites the CircleCollider2D offset or radius, each only when its flag is set;
 * without a collider, nothing happens. ActionStart is not overridden, so the old values are not
 * put back.
 */
using System;
using UnityEngine;

namespace LansaNo.App.Action
{
	//===========================
	// ActionEventColliderCircle
	//===========================
	public class ActionEventColliderCircle : ActionEventBase
	{
		[SerializeField] bool _IsOffset = false;
		[SerializeField] bool _IsRadius = false;
		[SerializeField] float _Radius = 0f;
		[SerializeField] Vector2 _Offset = Vector2.zero;

		//----------------------------
		protected override void OnEvent()
		{
			var col = GetComponent<CircleCollider2D>();
			if( col )
			{
				if( _IsOffset ){ col.offset = _Offset; }
				if( _IsRadius ){ col.radius = _Radius; }
			}
		}
	}
}
