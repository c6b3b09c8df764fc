/*
 * On each received event, fades the balloon in over 0.3 seconds, keeps it shown for the serialized
 * seconds, then fades it out. The stored tween id lets a new event or disabling the object cancel
 * whichever fade is running.
 */
using UnityEngine;
using UnityEngine.UI;

namespace LansaNo.App.View
{
using LansaNo.Core;
using LansaNo.Core.UI;
/// <summary>
/// 吹き出しクラス.
/// </summary>
public class Balloon : MonoBehaviour, IReceiveEvent
{
	/// <summary>フェード時間.</summary>
	[SerializeField]
	private float _ShowSec = 2.0f;

	const float _AlphaSec = 0.3f;
	private CanvasGroup _CanvasGroup;
	private int _UniqueId;

	// Use this for initialization
	void Start()
	{
		_CanvasGroup = GetComponent<CanvasGroup>();
	}

	void OnDisable()
	{
		LeanTween.cancel(_UniqueId);
		_CanvasGroup.alpha = 0f;
	}

	void IReceiveEvent.OnReceive()
	{
		// Cancelling first makes a repeated event restart the sequence from the current alpha
		// instead of overlapping two fades.
		LeanTween.cancel(_UniqueId);

		_UniqueId = LeanTween.alphaCanvas(_CanvasGroup, 1.0f, _AlphaSec).setOnComplete(() => 
		{
			_UniqueId = LeanTween.alphaCanvas(_CanvasGroup, 0.0f, _AlphaSec).setDelay(_ShowSec).setOnComplete(() =>
			{
				// -1 marks that no fade of this balloon is in flight.
				_UniqueId = -1;
			}).uniqueId;
		}).uniqueId;
	}
}
}
