/*
 * Lifts this RectTransform's anchored Y so the UI sits above a banner ad. It scales the serialized
 * offset by the screen density and by the 1920 reference height over the real screen height;
 * screens that count as vertically long use the width ratio plus an extra width-scaled term
 * instead.
 */
using UnityEngine;
using UnityEngine.UI;
using LansaNo.Ad;
using LansaNo.Core.UI;
using LansaNo.App;
using LansaNo.Utility;
using LansaNo.Core;

namespace LansaNo.App.View
{
/// <summary>
/// バナーや四角型バナーの上にUIを固定する.
/// </summary>
public class AnchorFooter : MonoBehaviour
{
	[SerializeField]
	private float OffsetY = 250.0f;

	void Start()
	{
		if(AdUtility.IsIphone4()){ return; }

		// With density 1, a 250 offset and a screen 960 pixels high, the height branch gives 1920
		// / 960 * 250 = 500.
		float density = AdUtility.GetDensity() * OffsetY;
		float scale = (LansaNo.Utility.Resolution.ScreenH / LansaNo.Utility.Resolution.DefaultHeight) * density;

		if(AdUtility.IsVerticallyLong())
		{
			scale = (LansaNo.Utility.Resolution.ScreenW / LansaNo.Utility.Resolution.DefaultWidth) * density;
			scale += AdUtility.ScalingWidth(102);
		}
		
		RectTransform rect = gameObject.GetRectTransform();
		rect.SetAnchoredPositionY(scale);
	}
}
}
