/*
 * Same rectangle banner as AdRectangle, placed at the top, with its own static instance slot. The
 * new static IsShow, Show and Hide hide the parent's, so calls through this class reach only the
 * popup's instance.
 */
namespace LansaNo.Ad
{
	/// <summary>
	/// ポップアップに出す四角型バナー.
	/// </summary>
	public class AdRectanglePopup : AdRectangle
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
		/// AdRectangle.Show would act on the bottom banner's instance, not this one.
		/// </summary>
		public static new void Show()
		{
			if (_Instance != null) _Instance.ShowBase();
		}

		public static new void Hide()
		{
			if (_Instance != null) _Instance.HideBase();
		}

		protected override AdBase GetInstance()
		{
			return _Instance;
		}

		protected override void SetInstance(AdBase instance)
		{
			_Instance = instance;
		}

		/// <summary>
		/// Size and texture come from AdRectangle; only the position differs.
		/// </summary>
		protected override IronSourceBannerPosition GetPosition()
		{
			return IronSourceBannerPosition.TOP;
		}
	}
}
