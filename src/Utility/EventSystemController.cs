/*
 * Static helpers that look up the scene's EventSystem on each call, either to turn it on or off or
 * to change its pixel drag threshold. The first SetDragThreshold call stores the threshold in
 * effect at that moment, which becomes the value to restore.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.Rendering;
using UniRx;
using LansaNo.Core;

namespace LansaNo.Utility
{
/// <summary>
/// エベントシステムを操作するクラス.
/// </summary>
public class EventSystemController
{
	//----------------------------------
	// 変数.
	//----------------------------------

	/// <summary>ドラック閾値確認用変数.</summary>
	static int? _DefaultDragThreshold = null;

	//============================
	// Set/Get.
	//============================

	/// <summary>
	/// 有効・無効を設定する.
	/// </summary>
	public static bool IsEnable
	{
		set
		{
			// If the scene has no EventSystem, the lookup finds nothing to set.
			var eventSystem = GameObject.FindObjectOfType<EventSystem>();
			eventSystem.enabled = value;
		}
	}

	/// <summary>
	/// ドラックの閾値を設定する.使用しない場合は-1を入れる.
	/// </summary>
	public static void SetDragThreshold(int val = -1)
	{
		var eventSystem = GameObject.FindObjectOfType<EventSystem>();
		if (!_DefaultDragThreshold.HasValue)
		{
			_DefaultDragThreshold = eventSystem.pixelDragThreshold;
		}

		// Any value of zero or less restores the stored default: SetDragThreshold(20) sets 20, and
		// SetDragThreshold() goes back to the original.
		if (0 < val)
		{
			eventSystem.pixelDragThreshold = val;
		}
		else
		{
			eventSystem.pixelDragThreshold = _DefaultDragThreshold.Value;
		}
	}
}
}
