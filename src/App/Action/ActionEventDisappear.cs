/*
 * On its event, fades the object out, then finishes every action in it and disables its collider.
 * ActionStart restores full opacity and the collider, so the object can appear again. A Collider2D
 * is required, because Awake caches it and both paths use it.
 */
using System;
using System.Linq;
using UnityEngine;
using LansaNo.Core;

namespace LansaNo.App.Action
{
	//===========================
	// ActionEventDisappear
	//===========================
	public class ActionEventDisappear : ActionEventBase
	{
		[SerializeField] float _Sec = 1.0f;

		Collider2D _Collider;

		//----------------------------
		void Awake()
		{
			_Collider = GetComponent<Collider2D>();
		}

		//----------------------------
		protected override void ActionStart()
		{
			base.ActionStart();

			// 不透明に戻す.
			GetComponentsInChildren<SpriteRenderer>().ToList().ForEach
			(
				( SpriteRenderer sprite ) => { sprite.SetColorA( 1.0f ); }
			);
			_Collider.enabled = true;
		}

		//----------------------------
		protected override void OnEvent()
		{
			var sprites = GetComponentsInChildren<SpriteRenderer>().ToList();
			if( sprites.Count > 0 )
			{
				_UniqueId = LeanTween.value( sprites[0].color.a, 0.0f, _Sec )
				.setOnUpdate(
					(float a) => 
					{ 
						sprites.ForEach( (SpriteRenderer sprite) => { sprite.SetColorA( a ); } );
					}
				)
				.setOnComplete( () => 
				{ 
					_UniqueId = -1; 
					// GetComponentsInChildren also returns this object's own components, so this
					// action is finished too.
					GetComponentsInChildren<IActionEnemy>().ToList().ForEach( (IActionEnemy act) => { act.FinishAction(); } );
					_Collider.enabled = false;
				} )
				.uniqueId;
			}
		}
	}
}
