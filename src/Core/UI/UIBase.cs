/*
 * Base behaviour for popup windows opened by name through PopupSystem. Awake finds the window's
 * Root, its CanvasGroup and the canvas reference size, and subscribes to the popup stream for its
 * own type name. It also wires any ButtonClose, ButtonXClose, ButtonDecide or ButtonCancel it
 * finds; each is throttled by Utility.ClickInterval and ignored while the popup is hidden or any
 * popup is animating. Opening and closing fade the CanvasGroup, play sounds and push or pop a
 * header. Decide and cancel run the caller's callback, play their own sound and then close.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UniRx;
using LansaNo.App;


namespace LansaNo.Core.UI
{
	public class UIBase : MonoBehaviour
	{
		/// <summary>
		/// The child named Root of this popup; it is the object that gets activated, faded and
		/// deactivated.
		/// </summary>
		protected GameObject _UI;
		protected CanvasGroup _CanvasGroup;
		protected Vector2 _CanvasSize;

		/// <summary>
		/// Gets the anim sec.
		/// </summary>
		protected virtual float AnimSec { get; set; } = 0.3f;

		/// <summary>
		/// ポップアップパラメータ.
		/// </summary>
		protected PopupParam _PopupParam;

		/// <summary>
		/// 直前に閉じる音を再生したかどうか.
		/// </summary>
		bool _IsIgnoreCloseSe = false;


		/// <summary>
		/// 背景マスク変更を行う.
		/// </summary>
		public virtual bool IsEnableBg { get { return (true); } }

		/// <summary>
		/// 背景を暗転させる.
		/// 背景が明転する場合、表示時はボタン操作を無効にするために暗転させる.
		/// </summary>
		public virtual bool IsBgMask { get { return (true); } }

		/// <summary>
		/// 表示しているかどうか.
		/// </summary>
		public bool IsShow { get; set; }

		/// <summary>
		/// 兄弟間インデックスを取得する.
		/// </summary>
		public int SiblingIndex { get { return (transform.GetSiblingIndex()); } }

		/// <summary>
		/// ヘッダー文字列ID.
		/// MEMO : nullならヘッダー変更無効.
		/// </summary>
		protected virtual string HeaderTextId { get { return (null); } }

		/// <summary>
		/// 処理中かどうか.
		/// </summary>
		static bool _IsTransition;
		/// <summary>
		/// The field is static, so a fade on any one popup blocks the buttons of every popup until
		/// the fade ends.
		/// </summary>
		public static bool IsTransition { get { return (_IsTransition); } }


		protected virtual void Awake()
		{
			// GetType().Name is the runtime subclass name. It is used both to locate the popup
			// object (this one or a child of that name) and to filter the names passed to
			// PopupSystem.Show.
			var root = (name.Equals(GetType().Name) ? gameObject : (transform.Find(GetType().Name)?.gameObject));
			_UI = root.FindEx("Root");

			_CanvasGroup = _UI.GetComponent<CanvasGroup>();

			var canvasScaler = root.GetComponent<CanvasScaler>();
			canvasScaler = canvasScaler ?? root.GetComponentInParent<CanvasScaler>();
			if (canvasScaler) {
				_CanvasSize = canvasScaler.referenceResolution;
			}

			//MEMO : 表示処理（ポップアップシステムからの呼び出し）.
			PopupSystem.Instance.StreamPopup
				.Where(d => d.Param0.Equals(GetType().Name))
				.Select(d => d.Param1)
				.Subscribe(d => {
					// Stored before OnOpen so the close, decide and cancel paths can reach this
					// caller's callbacks.
					_PopupParam = d;
					OnOpen();
				});

			//MEMO : 閉じる処理（ボタン）
			_UI.FindObject("ButtonClose")?.GetComponent<Button>()
				?.OnClickAsObservable()
				.ThrottleFirst(TimeSpan.FromSeconds(Utility.Utility.ClickInterval))
				.Where(_ => IsShow)
				.Where(_ => !_IsTransition)
				.Subscribe(_ => OnClose());

			//MEMO : 閉じる処理（Xボタン）
			_UI.FindObject("ButtonXClose")?.GetComponent<Button>()
				?.OnClickAsObservable()
				.ThrottleFirst(TimeSpan.FromSeconds(Utility.Utility.ClickInterval))
				.Where(_ => IsShow)
				.Where(_ => !_IsTransition)
				.Subscribe(_ => OnClose());

			//MEMO : 決定ボタン時処理（ボタン）
			_UI.FindObject("ButtonDecide")?.GetComponent<Button>()
				?.OnClickAsObservable()
				.ThrottleFirst(TimeSpan.FromSeconds(Utility.Utility.ClickInterval))
				.Where(_ => IsShow)
				.Where(_ => !_IsTransition)
				.Subscribe(_ => OnDecide());

			//MEMO : キャンセルボタン時処理（ボタン）
			_UI.FindObject("ButtonCancel")?.GetComponent<Button>()
				?.OnClickAsObservable()
				.ThrottleFirst(TimeSpan.FromSeconds(Utility.Utility.ClickInterval))
				.Where(_ => IsShow)
				.Where(_ => !_IsTransition)
				.Subscribe(_ => OnCancel());
		}

		#region

		/// <summary>
		/// 開いた時の処理.
		/// </summary>
		public virtual void OnOpen()
		{
			// IsShow is set first; PopupBg reads it each frame to place the background.
			IsShow = true;

			_UI.SetActive(true);
			_IsIgnoreCloseSe = false;
			OpenAnim();
			PlaySeOpen();
			SetHeader(true);
		}

		/// <summary>
		/// 閉じた時の処理.
		/// </summary>
		public virtual void OnClose()
		{
			// IsShow drops at once so buttons stop responding. The Root is hidden and the close
			// callback runs only when the fade-out ends.
			IsShow = false;

			CloseAnim(() => {
				_UI.SetActive(false);
				_PopupParam?.CallClose(); _PopupParam = null;
			});
			// Skipped when OnDecide or OnCancel has just played its own sound.
			if (!_IsIgnoreCloseSe) {
				PlaySeClose();
			}
			_IsIgnoreCloseSe = false;
			SetHeader(false);
		}

		/// <summary>
		/// 決定時の処理.
		/// </summary>
		public virtual void OnDecide()
		{
			// Order: decide callback, decide sound, then the close fade; the close callback
			// follows once the fade ends.
			_PopupParam?.CallDecide();
			PlaySeDecide();
			_IsIgnoreCloseSe = true;
			OnClose();
		}

		/// <summary>
		/// キャンセル時の処理.
		/// </summary>
		public virtual void OnCancel()
		{
			_PopupParam?.CallCancel();
			PlaySeCancel();
			_IsIgnoreCloseSe = true;
			OnClose();
		}

		#endregion


		/// <summary>
		/// 表示アニメーション.
		/// </summary>
		protected virtual void OpenAnim()
		{
			// Without a CanvasGroup there is no fade, and _IsTransition is left as it was.
			if (_CanvasGroup != null) {
				_CanvasGroup.alpha = 0f;
				_IsTransition = true;
				LeanTween.alphaCanvas(_CanvasGroup, 1f, AnimSec)
					.setOnComplete(() => { _IsTransition = false; });
			}
		}

		/// <summary>
		/// 非表示アニメーション.
		/// </summary>
		protected virtual void CloseAnim(UnityAction cb)
		{
			if (_CanvasGroup != null) {
				_IsTransition = true;
				LeanTween.alphaCanvas(_CanvasGroup, 0f, AnimSec)
					.setOnComplete(() => { _CanvasGroup.alpha = 0f; cb?.Invoke(); _IsTransition = false; });
			} else {
				// No CanvasGroup means no animation, so the Root is hidden and the callback runs
				// right away.
				cb.Invoke();
			}
		}

		/// <summary>
		/// 表示SE.
		/// </summary>
		protected virtual void PlaySeOpen() { }

		/// <summary>
		/// 非表示SE.
		/// </summary>
		protected virtual void PlaySeClose() { Singleton<SoundSystem>.Instance?.PlaySe(1); }

		/// <summary>
		/// 決定SE.
		/// </summary>
		protected virtual void PlaySeDecide() { Singleton<SoundSystem>.Instance?.PlaySe(0); }

		/// <summary>
		/// キャンセルSE.
		/// </summary>
		protected virtual void PlaySeCancel() { Singleton<SoundSystem>.Instance?.PlaySe(1); }

		/// <summary>
		/// ヘッダーの設定.
		/// </summary>
		void SetHeader(bool isSet)
		{
			// A null or empty HeaderTextId skips both push and pop, which keeps open and close
			// balanced.
			if (string.IsNullOrEmpty(HeaderTextId)) { return; }

			if (isSet) {
				UIManager.Instance.PushHeader(HeaderTextId);
			} else {
				UIManager.Instance.PopHeader();
			}
		}

		/// <summary>
		/// 独自のヘッダーを設定.
		/// </summary>
		/// <param name="id">Identifier.</param>
		protected void SetHeaderText(string id = null)
		{
			Debug.LogError("Entry");
			// A null or empty id restores the header text; any other id sets it.
			if (string.IsNullOrEmpty(id)) {
				UIManager.Instance.RestoreHeaderText();
			} else {
				UIManager.Instance.SetHeaderText(id);
			}
		}
	}
}
