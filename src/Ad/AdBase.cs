using UnityEngine;
using UnityEngine.UI;
using IronSourceJSON;

namespace LansaNo.Ad
{
	/// <summary>
	/// IronSource APIラッパークラス.
	/// </summary>
	public abstract class AdBase : MonoBehaviour
	{
		/// <summary>
		/// エラーになった回数.
		/// </summary>
		private int _ErrorCount;

		/// <summary>
		/// 1回したかどうか.
		/// </summary>
		private bool _IsSetup;

		/// <summary>
		/// 表示フラグ.
		/// </summary>
		protected bool _IsShow;

		/// <summary>
		/// 呼ばれたか.
		/// </summary>
		public bool IsShow { get { return _IsShow; } }

		/// <summary>
		/// Show時のコルーチン.
		/// </summary>
		private Coroutine _CoShow;

		/// <summary>
		/// Awake this instance.
		/// </summary>
		private void Awake()
		{
			// Only the first instance registers and survives scene loads. A later copy destroys
			// just this component, not its GameObject.
			if (GetInstance() == null)
			{
				//-------------------------------
				// 自分
				//
				SetInstance(this);
				GameObject.DontDestroyOnLoad(gameObject);
			}
			else
			{
				//-------------------------------
				// 2回目以降は不要
				//
				GameObject.Destroy(this);
			}
		}

		/// <summary>
		/// Start this instance.
		/// </summary>
		private void Start()
		{
			Setup();
		}

		/// <summary>
		/// Start and ShowBase both call this, and _IsSetup makes the load, hide and texture step
		/// run only once, whichever caller comes first.
		/// </summary>
		protected virtual void Setup()
		{
			if (_IsSetup)
				return;
			_IsSetup = true;
			_IsShow = false;

			//-------------------------------
			// 初期化のために一度ロード
			//
			Load();
			// Hiding right after the first load keeps the banner off screen until ShowBase
			// displays it.
			IronSource.Agent.hideBanner();

			//-------------------------------
			// 文字用のテクスチャを作成
			//
			CreateTexture();
		}

		/// <summary>
		/// Load banner
		/// </summary>
		protected void Load()
		{
			// Size and position come from the subclass on every load.
			IronSource.Agent.loadBanner(GetSize(), GetPosition());
		}

		/// <summary>
		/// Show this instance.
		/// </summary>
		public void ShowBase()
		{
			//-------------------------------
			// 初めて表示する時はCreateしてからShow
			//
			Setup();

			//-------------------------------
			// リトライ回数リセット
			//
			_ErrorCount = 0;

			//-------------------------------
			// Displays an ad
			//
			_IsShow = true;
			IronSource.Agent.displayBanner();
		}

		/// <summary>
		/// Hide this instance.
		/// </summary>
		public void HideBase()
		{
			// Clears the flag, then issues a fresh load with the subclass's size and position
			// before hiding, as Setup does.
			_IsShow = false;
			//-------------------------------
			// Load Banner
			//
			Load();

			//-------------------------------
			// Hide Banner
			//
			IronSource.Agent.hideBanner();
		}

		/// <summary>
		/// Gets the size.
		/// </summary>
		/// <returns>The size.</returns>
		protected abstract IronSourceBannerSize GetSize();

		/// <summary>
		/// Gets the position.
		/// </summary>
		/// <returns>The position.</returns>
		protected abstract IronSourceBannerPosition GetPosition();

		/// <summary>
		/// Gets the instance.
		/// </summary>
		/// <returns>The instance.</returns>
		protected abstract AdBase GetInstance();

		/// <summary>
		/// Sets the instance.
		/// </summary>
		/// <param name="instance">Instance.</param>
		protected abstract void SetInstance(AdBase instance);

		/// <summary>
		/// バナーの表示座標に合わせてテクスチャを作る.
		/// </summary>
		protected abstract void CreateTexture();

		protected void CreateTexture(int width, int height, System.Func<int, int> offset = null)
		{
		}

		private void CreateTexture(int x, int y, int width, int height)
		{
		}

		public void OnGUI()
		{
		}
	}
}
