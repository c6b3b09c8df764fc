// Stand-in for UniRx's trigger components and Unity extensions (not available here): a GameObject's engine messages
// (Update, LateUpdate, OnDisable, OnTriggerEnter2D) as streams, AddTo (disposed with the GameObject) and Button.OnClickAsObservable.
using System;
using System.Collections.Generic;
using UniRx.Triggers;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Rx = System.Reactive.Linq.Observable;

namespace UniRx.Triggers
{
	/// <summary>Base of the components that turn engine messages into streams; they complete them when destroyed.</summary>
	public abstract class ObservableTriggerBase : MonoBehaviour
	{
		void OnDestroy() => RaiseOnCompletedOnDestroy();
		protected abstract void RaiseOnCompletedOnDestroy();
	}

	/// <summary>Added once to a GameObject by the first *AsObservable or AddTo call on it.</summary>
	public class ObservableMessageTrigger : ObservableTriggerBase
	{
		internal Subject<Unit> UpdateStream, LateUpdateStream, DisableStream;
		internal Subject<Collider2D> TriggerEnter2DStream;
		/// <summary>Subscriptions disposed when the GameObject is destroyed (before the streams complete).</summary>
		internal readonly List<IDisposable> Disposables = new List<IDisposable>();

		void Update() => UpdateStream?.OnNext(Unit.Default);
		void LateUpdate() => LateUpdateStream?.OnNext(Unit.Default);
		void OnDisable() => DisableStream?.OnNext(Unit.Default);
		void OnTriggerEnter2D(Collider2D other) => TriggerEnter2DStream?.OnNext(other);

		protected override void RaiseOnCompletedOnDestroy()
		{
			Disposables.ForEach(d => d.Dispose());
			UpdateStream?.OnCompleted();
			LateUpdateStream?.OnCompleted();
			DisableStream?.OnCompleted();
			TriggerEnter2DStream?.OnCompleted();
		}
	}

	public static class ObservableTriggerExtensions
	{
		internal static ObservableMessageTrigger Trigger(GameObject go) => go.GetComponent<ObservableMessageTrigger>() ?? go.AddComponent<ObservableMessageTrigger>();

		public static IObservable<Unit> UpdateAsObservable(this Component component) => component.gameObject.UpdateAsObservable();
		public static IObservable<Unit> UpdateAsObservable(this GameObject go) => Trigger(go).UpdateStream ??= new Subject<Unit>();
		public static IObservable<Unit> LateUpdateAsObservable(this GameObject go) => Trigger(go).LateUpdateStream ??= new Subject<Unit>();
		public static IObservable<Unit> OnDisableAsObservable(this Component component) => component.gameObject.OnDisableAsObservable();
		public static IObservable<Unit> OnDisableAsObservable(this GameObject go) => Trigger(go).DisableStream ??= new Subject<Unit>();
		public static IObservable<Collider2D> OnTriggerEnter2DAsObservable(this Component component)
			=> Trigger(component.gameObject).TriggerEnter2DStream ??= new Subject<Collider2D>();
	}
}

namespace UniRx
{
	public static class DisposableExtensions
	{
		/// <summary>Disposes the subscription when the GameObject is destroyed.</summary>
		public static T AddTo<T>(this T disposable, GameObject gameObject) where T : IDisposable
		{
			ObservableTriggerExtensions.Trigger(gameObject).Disposables.Add(disposable);
			return disposable;
		}
	}

	public static class UnityUIComponentExtensions
	{
		public static IObservable<Unit> OnClickAsObservable(this Button button) => Rx.Create<Unit>(observer =>
		{
			UnityAction click = () => observer.OnNext(Unit.Default);
			button.onClick.AddListener(click);
			return () => button.onClick.RemoveListener(click);
		});
	}
}
