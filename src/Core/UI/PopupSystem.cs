/*
 * Opens popups by name. Show publishes the name and a PopupParam on StreamPopup; each UIBase whose
 * type name matches opens and keeps the param, so it can later run the caller's close, decide or
 * cancel callback.
 */
using UnityEngine.Events;
using UniRx;
using LansaNo.Utility;


namespace LansaNo.Core.UI
{
	#region class

	/// <summary>
	/// ポップアップパラメータ.
	/// </summary>
	public class PopupParam
	{
		public object ArgmentObject { get; set; }

		UnityAction _CallbackClose;
		UnityAction _CallbackDecide;
		UnityAction _CallbackCancel;


		public PopupParam SetClose(UnityAction act)
		{
			_CallbackClose = act;
			return (this);
		}

		public PopupParam SetDecide(UnityAction act)
		{
			_CallbackDecide = act;
			return (this);
		}

		public PopupParam SetCancel(UnityAction act)
		{
			_CallbackCancel = act;
			return (this);
		}

		public void CallClose()
		{
			// Each callback is cleared after it runs, so it fires at most once until it is set
			// again.
			_CallbackClose?.Invoke(); _CallbackClose = null;
		}

		public void CallDecide()
		{
			_CallbackDecide?.Invoke(); _CallbackDecide = null;
		}

		public void CallCancel()
		{
			_CallbackCancel?.Invoke(); _CallbackCancel = null;
		}
	}

	#endregion


	/// <summary>
	/// ポップアップシステム.
	/// </summary>
	public abstract class PopupSystem : Singleton<PopupSystem>
	{
		protected PopupSystem() { }


		public Subject<Param2<string, PopupParam>> StreamPopup { get; } = new Subject<Param2<string, PopupParam>>();


		/// <summary>
		/// 表示.
		/// </summary>
		public PopupParam Show(string name, PopupParam param = null)
		{
			// A null param is replaced by an empty one. The same instance is returned so callbacks
			// can be chained onto it.
			param = param ?? new PopupParam();
			StreamPopup.OnNext(new Param2<string, PopupParam>(name, param));
			return param;
		}
	}
}
