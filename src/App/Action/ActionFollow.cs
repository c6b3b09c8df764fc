/*
 * Makes the object trail _Parent, keeping the offset it had in Awake. It closes the gap at up to
 * _Speed units per second.
 */
using UnityEngine;
using UnityEngine.Events;

namespace LansaNo.App.Action
{
	//===========================
	// ActionFollow
	//===========================
	public class ActionFollow : Utility.ActionBase, IActionEnemy
	{
		[SerializeField] Transform _Parent;
		[SerializeField] float _Speed = 10.0f;

		Vector3 _Offset;

		//----------------------------
		void Awake(){ _Offset = transform.position - _Parent.position; }

		//----------------------------
		public void StartAction()
		{
			transform.position = _Parent.position + _Offset;
			var offset = transform.position - _Parent.position;

			_Update = () => 
			{ 
				var pos = _Parent.position + offset;
				var vec = pos - transform.position;

				// Min stops overshoot: at speed 10 and 0.02 seconds a step is at most 0.2, but a
				// 0.05 gap moves just 0.05.
				transform.position += vec.normalized * Mathf.Min( _Speed * Time.deltaTime, vec.magnitude );
			};
		}

		//----------------------------
		public void FinishAction()
		{
			SetNothing();
		}
	}
}
