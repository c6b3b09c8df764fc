/*
 * Starts and stops every action below this object. StartAction has each ActionGenerator in the
 * hierarchy add its component and data. It then starts every IActionEnemy not on this object and
 * keeps them, so FinishAction can finish them all.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

namespace LansaNo.App.Action
{
	//===========================
	// ActionGeneratorInvoker : 動作を生成するタイプの親
	//===========================
	public class ActionGeneratorInvoker : Utility.ActionBase, IActionEnemy
	{
		private List<IActionEnemy> _ListActionEnemy = new List<IActionEnemy>();

		//----------------------------
		public void StartAction()
		{
			var generators = GetComponentsInChildren<ActionGenerator>().ToList();
			generators.ForEach
			(
				( ActionGenerator g ) => 
				{
					var data = g.GetActionData();
					var act = g.AddComponent( g.gameObject );
					act?.SetData( data );
				}
			);

			// Skipping this object's own components keeps StartAction from starting this invoker
			// again.
			var actions = GetComponentsInChildren<IActionEnemy>().Where( act => ( act as Component ).gameObject != gameObject ).ToList();
			actions.ForEach
			(
				( IActionEnemy action ) => 
				{
					action.StartAction();
					_ListActionEnemy.Add( action );
				}
			);
		}

		public void FinishAction()
		{
			_ListActionEnemy.ForEach( (IActionEnemy action) => action.FinishAction() );
			_ListActionEnemy.Clear();
		}
	}
}
