/*
 * On vertically long screens, sets the CanvasScaler to match width; the component then removes
 * itself because the setting is needed only once.
 */
using UnityEngine;
using LansaNo.Ad;

namespace LansaNo.App.View
{
/// <summary>
/// キャンバススケーラーアスペクトを調整する.
/// </summary>
public class CanvasAspectSetter : MonoBehaviour
{
	void Awake()
	{
		if(AdUtility.IsVerticallyLong())
		{
			var cs = GetComponent<UnityEngine.UI.CanvasScaler>();
			cs.matchWidthOrHeight = 0f;
		}

		Object.Destroy(this);
	}
}
}
