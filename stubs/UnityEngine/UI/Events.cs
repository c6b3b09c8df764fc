// Stand-in for Unity's UnityEngine.Events (engine not available here): UnityAction delegates and UnityEvent with runtime listeners.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);
	public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

	/// <summary>Listeners of one event; invoked on a copy so listeners may add or remove others while it runs.</summary>
	public abstract class UnityEventBase
	{
		// created on first use, so a copied component never shares the list of its original
		List<Delegate> _Calls;
		protected void Add(Delegate d) => (_Calls ??= new List<Delegate>()).Add(d);
		protected void Remove(Delegate d) => _Calls?.Remove(d);
		public void RemoveAllListeners() => _Calls?.Clear();
		protected Delegate[] Calls => _Calls?.ToArray() ?? Array.Empty<Delegate>();
	}

	public class UnityEvent : UnityEventBase
	{
		public void AddListener(UnityAction call) => Add(call);
		public void RemoveListener(UnityAction call) => Remove(call);
		public void Invoke() { foreach (UnityAction c in Calls) c(); }
	}

	public class UnityEvent<T0> : UnityEventBase
	{
		public void AddListener(UnityAction<T0> call) => Add(call);
		public void RemoveListener(UnityAction<T0> call) => Remove(call);
		public void Invoke(T0 arg0) { foreach (UnityAction<T0> c in Calls) c(arg0); }
	}

	public class UnityEvent<T0, T1> : UnityEventBase
	{
		public void AddListener(UnityAction<T0, T1> call) => Add(call);
		public void RemoveListener(UnityAction<T0, T1> call) => Remove(call);
		public void Invoke(T0 arg0, T1 arg1) { foreach (UnityAction<T0, T1> c in Calls) c(arg0, arg1); }
	}
}
