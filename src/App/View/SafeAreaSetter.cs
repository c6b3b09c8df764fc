/*
 * On screens that AdUtility.IsVerticallyLong reports as tall, this component shifts or shrinks
 * this object's RectTransform once in Awake, then removes itself.
 */
using UnityEngine;
using LansaNo.Ad;
using LansaNo.Core;

namespace LansaNo.App.View
{
	public class SafeAreaSetter : MonoBehaviour
	{
		[SerializeField]
		private bool _IsScaling = false;
		
		protected virtual void Awake()
		{
			if (AdUtility.IsVerticallyLong())
			{
				if (_IsScaling)
				{
					AdjustScaling(gameObject);
				}
				else
				{
					AdjustPosition(gameObject);
				}
			}
			// Destroy runs in every case, so the adjustment happens at most once for each object.
			Destroy(this);
		}
		
		protected void AdjustPosition(GameObject go)
		{
			var rect = go.GetComponent<RectTransform>();
			// An object above world y 0 moves down 132 and one below moves up 102; at exactly 0 it
			// stays put.
			if (transform.position.y > 0f)
			{
				rect.AddAnchoredPositionY(-132f);
			}
			else if (transform.position.y < 0f)
			{
				rect.AddAnchoredPositionY(102f);
			}
		}
		
		protected void AdjustScaling(GameObject go)
		{
			var rect = go.GetComponent<RectTransform>();
			var size = rect.sizeDelta;
			// The height shrinks by 234 and the rect also moves down 30.
			size.y -= 234f;
			rect.sizeDelta = size;
			rect.AddAnchoredPositionY(-30f);
		}
	}
}
