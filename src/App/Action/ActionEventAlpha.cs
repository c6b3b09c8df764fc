/*
 * On its event, fades every child SpriteRenderer from the first sprite's alpha to _Alpha over _Sec
 * seconds; with no sprites, nothing happens.
 */
using System;
using System.Linq;
using UnityEngine;
using LansaNo.Core;

namespace LansaNo.App.Action
{
	//===========================
	// ActionEventAlpha
	//===========================
	public class ActionEventAlpha : ActionEventBase
	{
		[SerializeField] float _Alpha = 0.0f;
		[SerializeField] float _Sec = 1.0f;

		//----------------------------
		protected override void OnEvent()
		{
			var sprites = GetComponentsInChildren<SpriteRenderer>().ToList();
			if( sprites.Count > 0 )
			{
				// The id is kept so the base FinishAction can cancel the tween; completion resets
				// it to -1.
				_UniqueId = LeanTween.value( sprites[0].color.a, _Alpha, _Sec )
				.setOnUpdate(
					(float a) => 
					{ 
						sprites.ForEach( (SpriteRenderer sprite) => { sprite.SetColorA( a ); } );
					}
				).setOnComplete( () => { _UniqueId = -1; } ).uniqueId;
			}
		}
	}
}
