// Stand-in for Unity's Component, Behaviour, MonoBehaviour and coroutines (engine not available here): lifecycle messages are called by
// the frame loop in Host; coroutines resume on the game clock (null = next frame, WaitForSeconds, WaitForEndOfFrame, nested IEnumerator, Coroutine).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject _Go;
		internal bool _Dying;

		public GameObject gameObject => _Go;
		public Transform transform => _Go.transform;
		public string tag { get => _Go.tag; set => _Go.tag = value; }
		public bool CompareTag(string tag) => _Go.tag == tag;
		public T GetComponent<T>() => _Go.GetComponent<T>();
		public T[] GetComponents<T>() => _Go.GetComponents<T>();
		public T GetComponentInChildren<T>(bool includeInactive = false) => _Go.GetComponentInChildren<T>(includeInactive);
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) => _Go.GetComponentsInChildren<T>(includeInactive);
		public T GetComponentInParent<T>() => _Go.GetComponentInParent<T>();
	}

	public class Behaviour : Component
	{
		internal bool _Enabled = true;

		public bool enabled
		{
			get => _Enabled;
			set
			{
				if (_Enabled == value) return;
				_Enabled = value;
				if (this is MonoBehaviour m) Host.Sync(m);
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool _Awoken, _On, _Started, _Deferred;

		/// <summary>Runs the routine at once up to its first yield; it stops when the object is deactivated or destroyed.</summary>
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (!gameObject.Live)
			{
				Debug.LogError($"Coroutine couldn't be started because the game object '{name}' is inactive!");
				return null;
			}
			var c = new Coroutine(this, routine);
			Host.Routines.Add(c);
			c.Step();
			return c;
		}

		public void StopAllCoroutines()
		{
			foreach (var c in Host.Routines) if (ReferenceEquals(c.Owner, this)) c.Done = true;
		}

		/// <summary>Calls the method by name after time seconds of game time.</summary>
		public void Invoke(string methodName, float time) => Host.Invokes.Add((this, methodName, Time.time + time, Time.frameCount));
	}

	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float _Seconds;
		public WaitForSeconds(float seconds) => _Seconds = seconds;
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour Owner;
		internal bool Done;
		readonly Stack<IEnumerator> _Stack = new Stack<IEnumerator>();
		enum Wait { Frame, Seconds, EndOfFrame, Routine }
		Wait _Wait;
		int _Frame;
		float _Until;
		Coroutine _Waiter;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine)
		{
			Owner = owner;
			_Stack.Push(routine);
		}

		internal bool Ready(bool endOfFrame)
		{
			if (Done) return false;
			if (Owner._Destroyed || !Owner.gameObject.Live) Done = true;
			else if (endOfFrame) return _Wait == Wait.EndOfFrame;
			else return Time.frameCount > _Frame && (_Wait == Wait.Frame || _Wait == Wait.Seconds && Time.time >= _Until - 1e-5f);
			return false;
		}

		/// <summary>Moves the routine on to its next yield (into nested routines), then remembers what it waits for.</summary>
		internal void Step()
		{
			while (_Stack.Count > 0 && !Done)
			{
				bool more;
				try { more = _Stack.Peek().MoveNext(); }
				catch (Exception e)
				{
					Debug.LogError(e.ToString());
					break;
				}
				if (Done) return;
				if (!more)
				{
					_Stack.Pop();
					continue;
				}
				_Frame = Time.frameCount;
				switch (_Stack.Peek().Current)
				{
					case IEnumerator nested: _Stack.Push(nested); continue;
					case Coroutine other when !other.Done: _Wait = Wait.Routine; other._Waiter = this; return;
					case Coroutine _: continue;
					case WaitForSeconds w: _Wait = Wait.Seconds; _Until = Time.time + w._Seconds; return;
					case WaitForEndOfFrame _: _Wait = Wait.EndOfFrame; return;
					default: _Wait = Wait.Frame; return;
				}
			}
			Done = true;
			var waiter = _Waiter;
			_Waiter = null;
			if (waiter != null && !waiter.Done && !waiter.Owner._Destroyed && waiter.Owner.gameObject.Live) waiter.Step();
		}
	}
}
