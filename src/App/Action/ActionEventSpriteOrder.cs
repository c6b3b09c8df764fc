/*
 * On its event, switches the sprite's sortingOrder to _OrderInLayer. ActionStart restores the
 * order read in Awake, so each run starts from the original layering.
 */
using UnityEngine;
using LansaNo.Core;

namespace LansaNo.App.Action
{
	//===========================
	// ActionEventSpriteOrder
	//===========================
	public class ActionEventSpriteOrder : ActionEventBase
	{
		[SerializeField] int _OrderInLayer = 0;

		SpriteRenderer _Sprite;
		int _DefaultOrderInLayer;

		//----------------------------
		void Awake()
		{
			_Sprite = gameObject.GetSpriteRenderer();
			_DefaultOrderInLayer = _Sprite.sortingOrder;
		}

		//----------------------------
		protected override void ActionStart()
		{
			base.ActionStart();

			_Sprite.sortingOrder = _DefaultOrderInLayer;
		}

		//----------------------------
		protected override void OnEvent()
		{
			_Sprite.sortingOrder = _OrderInLayer;
		}
	}
}
