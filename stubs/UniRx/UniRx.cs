// Stand-in for the UniRx library (not available here): Unit, Subject, ReactiveProperty and the operators the game calls,
// handing the work on to System.Reactive. Time operators run on the game clock (Time.time), frame operators on the frame loop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reactive.Concurrency;
using UnityEngine;
using Rx = System.Reactive.Linq.Observable;

namespace UniRx
{
	public struct Unit
	{
		public static readonly Unit Default;
	}

	public struct TimeInterval<T>
	{
		public T Value;
		public TimeSpan Interval;
	}

	public class Subject<T> : IObservable<T>, IDisposable
	{
		readonly System.Reactive.Subjects.Subject<T> _Inner = new System.Reactive.Subjects.Subject<T>();
		public bool HasObservers => _Inner.HasObservers;
		public void OnNext(T value) => _Inner.OnNext(value);
		public void OnCompleted() => _Inner.OnCompleted();
		public IDisposable Subscribe(IObserver<T> observer) => _Inner.Subscribe(observer);
		public void Dispose() => _Inner.Dispose();
	}

	/// <summary>A value that new subscribers receive at once, and every subscriber again when it changes.</summary>
	public class ReactiveProperty<T> : IObservable<T>
	{
		readonly System.Reactive.Subjects.BehaviorSubject<T> _Inner = new System.Reactive.Subjects.BehaviorSubject<T>(default);
		public T Value
		{
			get => _Inner.Value;
			set { if (!EqualityComparer<T>.Default.Equals(value, _Inner.Value)) _Inner.OnNext(value); }
		}
		public IDisposable Subscribe(IObserver<T> observer) => _Inner.Subscribe(observer);
	}

	/// <summary>The game clock of the time operators: Now is Time.time; due work runs, earliest first, once a frame from Host.Updating.</summary>
	sealed class GameClock : IScheduler
	{
		internal static readonly GameClock Instance = new GameClock();
		/// <summary>Ticks once a frame after the due work (the frame operators).</summary>
		internal static System.Reactive.Subjects.Subject<Unit> Frame = new System.Reactive.Subjects.Subject<Unit>();
		readonly List<Work> _Queue = new List<Work>();

		GameClock()
		{
			Host.Updating += () =>
			{
				while (_Queue.Count > 0 && _Queue[0].Due <= Now)
				{
					var work = _Queue[0];
					_Queue.RemoveAt(0);
					work.Action?.Invoke();
				}
				Frame.OnNext(Unit.Default);
			};
			Host.Resetting += () =>
			{
				_Queue.Clear();
				Frame = new System.Reactive.Subjects.Subject<Unit>();
			};
		}

		public DateTimeOffset Now => DateTimeOffset.UnixEpoch + TimeSpan.FromSeconds(Time.time);
		public IDisposable Schedule<TState>(TState state, Func<IScheduler, TState, IDisposable> action) => Schedule(state, TimeSpan.Zero, action);
		public IDisposable Schedule<TState>(TState state, DateTimeOffset dueTime, Func<IScheduler, TState, IDisposable> action) => Schedule(state, dueTime - Now, action);
		public IDisposable Schedule<TState>(TState state, TimeSpan dueTime, Func<IScheduler, TState, IDisposable> action)
		{
			var work = new Work { Due = Now + (dueTime > TimeSpan.Zero ? dueTime : TimeSpan.Zero) };
			work.Action = () => work.Inner = action(this, state);
			_Queue.Insert(_Queue.FindLastIndex(w => w.Due <= work.Due) + 1, work);
			return work;
		}

		sealed class Work : IDisposable
		{
			public DateTimeOffset Due;
			public Action Action;
			public IDisposable Inner;
			public void Dispose() { Action = null; Inner?.Dispose(); }
		}
	}

	public static class Observable
	{
		static IScheduler Clock => GameClock.Instance;

		public static IObservable<long> Timer(TimeSpan dueTime) => Rx.Timer(dueTime, Clock);
		public static IObservable<long> Interval(TimeSpan period) => Rx.Interval(period, Clock);
		public static IObservable<Unit> NextFrame() => AfterFrames(1);

		/// <summary>One Unit from the frame loop n frames after the subscription, then completion.</summary>
		static IObservable<Unit> AfterFrames(int n) => Rx.Defer(() =>
		{
			var due = Time.frameCount + n;
			return Rx.Take(Rx.Where(GameClock.Frame, _ => Time.frameCount >= due), 1);
		});

		public static IDisposable Subscribe<T>(this IObservable<T> source, Action<T> onNext) => System.ObservableExtensions.Subscribe(source, onNext);
		public static IObservable<T> Where<T>(this IObservable<T> source, Func<T, bool> predicate) => Rx.Where(source, predicate);
		public static IObservable<TR> Select<T, TR>(this IObservable<T> source, Func<T, TR> selector) => Rx.Select(source, selector);
		public static IObservable<TR> SelectMany<T, TR>(this IObservable<T> source, Func<T, IObservable<TR>> selector) => Rx.SelectMany(source, selector);
		public static IObservable<T> Do<T>(this IObservable<T> source, Action<T> onNext) => Rx.Do(source, onNext);
		public static IObservable<T> First<T>(this IObservable<T> source) => Rx.FirstAsync(source);
		public static IObservable<T> Take<T>(this IObservable<T> source, int count) => Rx.Take(source, count);
		public static IObservable<T> Skip<T>(this IObservable<T> source, int count) => Rx.Skip(source, count);
		public static IObservable<T> TakeUntil<T, TOther>(this IObservable<T> source, IObservable<TOther> other) => Rx.TakeUntil(source, other);
		public static IObservable<T> SkipUntil<T, TOther>(this IObservable<T> source, IObservable<TOther> other) => Rx.SkipUntil(source, other);
		public static IObservable<T> Repeat<T>(this IObservable<T> source) => Rx.Repeat(source);
		public static IObservable<IList<T>> Buffer<T>(this IObservable<T> source, int count, int skip) => Rx.Buffer(source, count, skip);

		public static IObservable<TimeInterval<T>> TimeInterval<T>(this IObservable<T> source)
			=> Rx.Select(Rx.TimeInterval(source, Clock), t => new TimeInterval<T> { Value = t.Value, Interval = t.Interval });

		/// <summary>Passes a value, then drops the values of the next dueTime of game time.</summary>
		public static IObservable<T> ThrottleFirst<T>(this IObservable<T> source, TimeSpan dueTime) => Rx.Defer(() =>
		{
			var open = DateTimeOffset.MinValue;
			return Rx.Where(source, _ =>
			{
				if (Clock.Now < open) return false;
				open = Clock.Now + dueTime;
				return true;
			});
		});

		public static IObservable<T> DelayFrame<T>(this IObservable<T> source, int frameCount)
			=> Rx.SelectMany(source, x => Rx.Select(AfterFrames(frameCount), _ => x));

		/// <summary>The selected value now and in every frame where it changed; ends when the source is a destroyed engine object.</summary>
		public static IObservable<TR> ObserveEveryValueChanged<T, TR>(this T source, Func<T, TR> selector) where T : class
		{
			var frames = Rx.StartWith(Rx.Defer(() => GameClock.Frame), Unit.Default);
			var alive = Rx.TakeWhile(frames, _ => !(source is UnityEngine.Object o) || o != null);
			return Rx.DistinctUntilChanged(Rx.Select(alive, _ => selector(source)));
		}

		public static ObservableYieldInstruction<T> ToYieldInstruction<T>(this IObservable<T> source) => new ObservableYieldInstruction<T>(source);
	}

	/// <summary>A coroutine step that lasts until the stream completes.</summary>
	public class ObservableYieldInstruction<T> : IEnumerator, IDisposable
	{
		readonly IDisposable _Subscription;
		bool _IsDone;

		internal ObservableYieldInstruction(IObservable<T> source)
			=> _Subscription = System.ObservableExtensions.Subscribe(source, _ => { }, () => _IsDone = true);

		public object Current => null;
		public bool MoveNext() => !_IsDone;
		public void Reset() { }
		public void Dispose() => _Subscription.Dispose();
	}
}
