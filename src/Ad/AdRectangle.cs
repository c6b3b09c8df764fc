/*
 * Rectangle banner ad shown at the bottom of the screen. Its overrides give AdBase the size, the
 * position and a static instance slot. The static Show and Hide act only on the instance stored
 * through SetInstance.
 */
namespace LansaNo.Ad
{
	/// <summary>
	/// ironSourceの四角型バナー.
	/// </summary>
	public class AdRectangle : AdBase
	{
		/// <summary>
		/// シングルトン.
		/// </summary>
		private static AdBase _Instance = null;

		/// <summary>
		/// 表示中か.
		/// </summary>
		public static new bool IsShow { get { return _Instance != null && _Instance.IsShow; } }

		/// <summary>
		/// Does nothing until SetInstance has stored an instance.
		/// </summary>
		public static void Show()
		{
			if (_Instance != null) _Instance.ShowBase();
		}

		public static void Hide()
		{
			if (_Instance != null) _Instance.HideBase();
		}

		protected override AdBase GetInstance()
		{
			return _Instance;
		}

		/// <summary>
		/// AdRectanglePopup declares its own slot and overrides this, so the two banners hold
		/// separate instances.
		/// </summary>
		protected override void SetInstance(AdBase instance)
		{
			_Instance = instance;
		}

		protected override IronSourceBannerSize GetSize()
		{
			return IronSourceBannerSize.RECTANGLE;
		}

		protected override IronSourceBannerPosition GetPosition()
		{
			return IronSourceBannerPosition.BOTTOM;
		}

		/// <summary>
		/// テクスチャーを作る
		/// </summary>
		protected override void CreateTexture()
		{
			// AdRectanglePopup inherits this, so both banners use 300 by 250.
			CreateTexture(300, 250);
		}
	}
}
