using UnityEngine;
using UnityEngine.UI;
using IronSourceJSON;

namespace LansaNo.Ad
{
	/// <summary>
	/// ironSourceのAPI使用.
	/// </summary>
	public class AdBanner : AdBase
	{
		/// <summary>
		/// シングルトン.
		/// </summary>
		private static AdBase _Instance = null;

		/// <summary>
		/// 取得する時に呼ばれる.
		/// </summary>
		/// <returns>The instance.</returns>
		protected override AdBase GetInstance()
		{
			// Each ad class keeps its own static _Instance. AdBase reaches this class's singleton
			// only through these two overrides.
			return _Instance;
		}

		/// <summary>
		/// 設定する時に呼ばれる.
		/// </summary>
		/// <param name="instance">Instance.</param>
		protected override void SetInstance(AdBase instance)
		{
			_Instance = instance;
		}

		/// <summary>
		/// バナーのサイズを指定.
		/// </summary>
		/// <returns>The size.</returns>
		protected override IronSourceBannerSize GetSize()
		{
			return IronSourceBannerSize.BANNER;
		}

		/// <summary>
		/// バナーの表示位置を指定.
		/// </summary>
		/// <returns>The position.</returns>
		protected override IronSourceBannerPosition GetPosition()
		{
			return IronSourceBannerPosition.BOTTOM;
		}

		/// <summary>
		/// 最初に呼ばれる.
		/// </summary>
		protected override void Setup()
		{
		}

		public static void Show()
		{
		}

		public static void Hide()
		{
		}

		/// <summary>
		/// テクスチャーを作る
		/// </summary>
		protected override void CreateTexture()
		{
			//-------------------------------
			// 表示
			//
			CreateTexture(320, 50, h =>
				{
					// The function gets the banner height h and returns its y. Screens taller than
					// 1.9:1 subtract 102 more: with a height of 2436 and h 150, the result is 2184
					// instead of 2286.
					var addHeight = 0;
					if (AdUtility.IsVerticallyLong())
						addHeight = 102;

					return Screen.height - h - addHeight;
				});
		}
	}
}
