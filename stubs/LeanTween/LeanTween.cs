// Stand-in for the LeanTween tweening library (not available here): the tweens the game starts (value, move*, scale, rotateZ,
// alpha, alphaCanvas), the LTDescr settings it uses and cancel; ticked once a frame from Host.Updating.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public static class LeanTween
{
	static readonly List<LTDescr> _Tweens = new List<LTDescr>();
	static int _LastId;

	static LeanTween()
	{
		Host.Updating += () =>
		{
			foreach (var tween in _Tweens.ToArray()) if (!tween.IsDone) tween.Tick();
			_Tweens.RemoveAll(tween => tween.IsDone);
		};
		Host.Resetting += () => { _Tweens.Clear(); _LastId = 0; };
	}

	static LTDescr Add(GameObject owner, float time, Vector3 to, Func<Vector3> get, Action<Vector3> set)
	{
		// Ids here are a plain count from 1, restarted by Host.Resetting. LeanTween instead packs
		// a slot index and a reuse counter into uniqueId, so the numbers differ from the real
		// ones.
		var tween = new LTDescr(++_LastId, owner, time, to, get, set);
		_Tweens.Add(tween);
		return tween;
	}

	static LTDescr Add(GameObject owner, float time, float to, Func<float> get, Action<float> set)
		=> Add(owner, time, new Vector3(to, 0f, 0f), () => new Vector3(get(), 0f, 0f), v => set(v.x));

	/// <summary>Tweens a number, handed to setOnUpdate.</summary>
	public static LTDescr value(float from, float to, float time) => Add(null, time, to, () => from, _ => { });
	public static LTDescr alphaCanvas(CanvasGroup group, float to, float time) => Add(group.gameObject, time, to, () => group.alpha, a => group.alpha = a);
	/// <summary>Fades the sprites and UI graphics of the GameObject and its children.</summary>
	public static LTDescr alpha(GameObject go, float to, float time) => Add(go, time, to, () => GetAlpha(go), a => SetAlpha(go, a));
	public static LTDescr alpha(RectTransform rect, float to, float time) => alpha(rect.gameObject, to, time);
	public static LTDescr scale(GameObject go, Vector3 to, float time) => Add(go, time, to, () => go.transform.localScale, v => go.transform.localScale = v);
	public static LTDescr scale(RectTransform rect, Vector3 to, float time) => scale(rect.gameObject, to, time);
	public static LTDescr move(GameObject go, Vector3 to, float time) => Add(go, time, to, () => go.transform.position, v => go.transform.position = v);
	public static LTDescr moveLocal(GameObject go, Vector3 to, float time) => Add(go, time, to, () => go.transform.localPosition, v => go.transform.localPosition = v);

	public static LTDescr moveX(GameObject go, float to, float time)
		=> Add(go, time, to, () => go.transform.position.x, x => { var p = go.transform.position; p.x = x; go.transform.position = p; });

	public static LTDescr moveY(GameObject go, float to, float time)
		=> Add(go, time, to, () => go.transform.position.y, y => { var p = go.transform.position; p.y = y; go.transform.position = p; });

	/// <summary>RectTransform moves tween the anchored position.</summary>
	public static LTDescr move(RectTransform rect, Vector3 to, float time) => Add(rect.gameObject, time, to, () => rect.anchoredPosition, v => rect.anchoredPosition = v);

	public static LTDescr moveX(RectTransform rect, float to, float time)
		=> Add(rect.gameObject, time, to, () => rect.anchoredPosition.x, x => { var p = rect.anchoredPosition; p.x = x; rect.anchoredPosition = p; });

	public static LTDescr moveY(RectTransform rect, float to, float time)
		=> Add(rect.gameObject, time, to, () => rect.anchoredPosition.y, y => { var p = rect.anchoredPosition; p.y = y; rect.anchoredPosition = p; });

	/// <summary>Turns the local Z angle to `to` degrees.</summary>
	public static LTDescr rotateZ(GameObject go, float to, float time)
		=> Add(go, time, to, () => go.transform.localEulerAngles.z, z => { var e = go.transform.localEulerAngles; e.z = z; go.transform.localEulerAngles = e; });

	public static void cancel(GameObject go, bool callOnComplete = false) => Cancel(t => ReferenceEquals(t.Owner, go), callOnComplete);
	public static void cancel(RectTransform rect, bool callOnComplete = false) => cancel(rect.gameObject, callOnComplete);
	/// <summary>Cancels the tween with this uniqueId (none for -1).</summary>
	public static void cancel(int uniqueId, bool callOnComplete = false) => Cancel(t => t.uniqueId == uniqueId, callOnComplete);
	public static void cancelAll(bool callComplete = false) => Cancel(t => true, callComplete);

	static void Cancel(Predicate<LTDescr> match, bool callOnComplete)
	{
		foreach (var tween in _Tweens.ToArray()) if (!tween.IsDone && match(tween)) tween.Finish(callOnComplete);
	}

	static float GetAlpha(GameObject go)
	{
		var sprite = go.GetComponentInChildren<SpriteRenderer>(true);
		if (sprite != null) return sprite.color.a;
		var graphic = go.GetComponentInChildren<Graphic>(true);
		return graphic != null ? graphic.color.a : 1f;
	}

	static void SetAlpha(GameObject go, float a)
	{
		foreach (var sprite in go.GetComponentsInChildren<SpriteRenderer>(true)) { var c = sprite.color; c.a = a; sprite.color = c; }
		foreach (var graphic in go.GetComponentsInChildren<Graphic>(true)) { var c = graphic.color; c.a = a; graphic.color = c; }
	}
}

/// <summary>One running tween: waits its delay, reads its start value, then applies the eased value each frame until done.</summary>
public class LTDescr
{
	public readonly int uniqueId;
	internal readonly GameObject Owner;
	internal bool IsDone;
	readonly float _Time;
	readonly Func<Vector3> _Get;
	readonly Action<Vector3> _Set;
	Vector3 _From, _To;
	float _Passed, _Delay, _Overshoot = 1f;
	/// <summary>Legs still to play after the current one (-1: endless).</summary>
	int _Loops;
	bool _IsPingPong, _IsStarted, _IsIgnoreTimeScale;
	Func<float, float> _Ease = r => r;
	Action _OnStart, _OnComplete;
	Action<float> _OnUpdate;

	internal LTDescr(int id, GameObject owner, float time, Vector3 to, Func<Vector3> get, Action<Vector3> set)
	{
		uniqueId = id;
		Owner = owner;
		_Time = time;
		_To = to;
		_Get = get;
		_Set = set;
	}

	public LTDescr setDelay(float delay) { _Delay = delay; return this; }
	public LTDescr setIgnoreTimeScale(bool ignore) { _IsIgnoreTimeScale = ignore; return this; }
	public LTDescr setOnStart(Action onStart) { _OnStart = onStart; return this; }
	public LTDescr setOnUpdate(Action<float> onUpdate) { _OnUpdate = onUpdate; return this; }
	public LTDescr setOnComplete(Action onComplete) { _OnComplete = onComplete; return this; }
	/// <summary>Plays count times in all (count &lt;= 0: endless).</summary>
	public LTDescr setLoopCount(int count) { _Loops = count - 1; return this; }
	/// <summary>Goes there and back count times (none given: endless).</summary>
	public LTDescr setLoopPingPong(int count = -1) { _IsPingPong = true; _Loops = count < 0 ? -1 : count * 2 - 1; return this; }
	public LTDescr setOvershoot(float overshoot) { _Overshoot = overshoot; return this; }
	public LTDescr setEaseInSine() => SetEase(r => 1f - Mathf.Cos(r * Mathf.PI * 0.5f));
	public LTDescr setEaseInOutSine() => SetEase(r => (1f - Mathf.Cos(r * Mathf.PI)) * 0.5f);
	public LTDescr setEaseOutBack() => SetEase(r => { float c = 1.70158f * _Overshoot, s = r - 1f; return 1f + (c + 1f) * s * s * s + c * s * s; });
	/// <summary>Swings about the start, dying away and ending there.</summary>
	public LTDescr setEaseShake() => SetEase(r => Mathf.Sin(r * Mathf.PI * 6f) * (1f - r));

	LTDescr SetEase(Func<float, float> ease) { _Ease = ease; return this; }

	internal void Tick()
	{
		if (!ReferenceEquals(Owner, null) && Owner == null) { IsDone = true; return; }
		_Passed += _IsIgnoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
		if (_Passed < _Delay) return;
		if (!_IsStarted)
		{
			_IsStarted = true;
			_From = _Get();
			_OnStart?.Invoke();
		}
		var ratio = _Time > 0f ? (_Passed - _Delay) / _Time : 1f;
		for (; ratio >= 1f && _Loops != 0 && _Time > 0f; ratio -= 1f)
		{
			_Passed -= _Time;
			if (_Loops > 0) _Loops--;
			if (_IsPingPong) (_From, _To) = (_To, _From);
		}
		Apply(Mathf.Min(ratio, 1f));
		if (ratio >= 1f) Finish(true);
	}

	void Apply(float ratio)
	{
		var e = _Ease(ratio);
		var v = _From * (1f - e) + _To * e;
		_Set(v);
		_OnUpdate?.Invoke(v.x);
	}

	internal void Finish(bool callOnComplete)
	{
		IsDone = true;
		if (callOnComplete) _OnComplete?.Invoke();
	}
}
