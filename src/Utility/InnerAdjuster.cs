/*
 * Keeps this object inside the main camera's visible world area by clamping its position on each
 * update through the ActionBase _Update delegate. The clamp is inset by its CircleCollider2D
 * radius if it has one. The viewport corners sit in static fields shared by all instances; they
 * are filled on the first Start and refreshed whenever the MainCamera-tagged object's float stream
 * emits.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using LansaNo.Core;
using LansaNo.Core.UI;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using UniRx;
using UnityEngine.Events;
using LansaNo.App;

namespace LansaNo.Utility
{
public class InnerAdjuster : ActionBase
{
	private static Vector2? _MinPos = null;
	private static Vector2? _MaxPos = null;

	private void Start()
	{
		UnityAction SetupPos = () => 
		{
			_MinPos = Camera.main.ViewportToWorldPoint(Vector2.zero);
			_MaxPos = Camera.main.ViewportToWorldPoint(Vector2.one);
		};

		// Later instances reuse the cached corners instead of querying the camera again.
		if (!_MinPos.HasValue || !_MaxPos.HasValue)
		{
			SetupPos.Invoke();
		}

		var go = GameObject.FindGameObjectWithTag("MainCamera");
		if (go != null)
		{
			var cameraSpeed = go.GetComponent<IObservablePropFloat>();
			if (cameraSpeed != null)
			{
				cameraSpeed.OnStreamPropFloat()
					.Subscribe(_ =>
					{
						SetupPos.Invoke();
					})
					.AddTo(gameObject);
			}
		}
		
		Vector2 offset = Vector2.zero;
		var collider = GetComponent<CircleCollider2D>();
		if (collider)
		{
			// The same radius insets both axes. With corners at (-5,-8) and (5,8) and radius 0.5,
			// x is clamped to -4.5..4.5 and y to -7.5..7.5.
			offset.x = offset.y = collider.radius;
		}

		_Update = () => 
		{
			transform.SetPositionX(Mathf.Clamp(transform.position.x, _MinPos.Value.x + (offset.x), _MaxPos.Value.x - (offset.x)));
			transform.SetPositionY(Mathf.Clamp(transform.position.y, _MinPos.Value.y + (offset.y), _MaxPos.Value.y - (offset.y)));
		};
	}
}
}
