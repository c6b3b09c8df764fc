/*
 * Provides an enemy variant that keeps the base activation and starts its IActionEnemy modules.
 * Every update, it invalidates itself in the dead zone or once it leaves the screen after having
 * been on it, and it skips both checks while it is a division type. A stage boss keeps its own
 * sprite sorting order.
 */
using System.Linq;
using UnityEngine;
using LansaNo.App.Action;
using LansaNo.Core;

namespace LansaNo.App
{
	/// <summary>
	/// 技元になる敵.
	/// </summary>
	public class UnitEnemyDirector : UnitEnemyBase
	{
		private System.Collections.Generic.List<IActionEnemy> _Actiones = new System.Collections.Generic.List<IActionEnemy>();

		private bool _IsStageBoss;
		
		protected override void Awake()
		{
			base.Awake();
			this._Actiones = this.GetComponents<IActionEnemy>().ToList();
			// The enemy counts as a stage boss when it carries an ActionStageBoss component;
			// CheckSortingOrder then leaves its sorting order alone.
			this._IsStageBoss = GetComponent<ActionStageBoss>() != null;
		}

		protected override void Activated()
		{
			base.Activated();

			// 再生直ぐの画面外での消滅防止用のフラグ.
			var isInnner = false;

			this._Update = () =>
			{
				// Division-type enemies skip the screen checks, so they are not invalidated
				// off-screen.
				if(this.IsDivisionType) return;
				
				var isOuter = this.IsOuterScreen();

				if (this.IsDeadZone() || (isInnner && isOuter))
				{
					this.Invalidation();
				}
				else if(!isInnner &&!isOuter)
				{
					isInnner = true;
				}
			};
			
			// Moduleを初期化.
			this._Actiones.ForEach(act=>act.StartAction());
		}

		protected override void PreInvalidation()
		{
			base.PreInvalidation();
			
			// Finishes each action module so that the next activation restarts it from the
			// beginning.
			this.SetNothing();
			
			// ActionModuleを初期化.
			this._Actiones.ForEach(act=>act.FinishAction());
		}

		// 最下層の敵自身の表示順を定義する.
		protected override bool CheckSortingOrder(SpriteRenderer sprite)
		{
			// ステージ中ボスでない
			return base.CheckSortingOrder(sprite) && !this._IsStageBoss;
		}
	}
}
