// Stand-in for the TypefaceAnimator text effect (typewriter component, not available here): plays its text over `duration` on the game clock.
using UnityEngine;
using UnityEngine.Events;

public class TypefaceAnimator : MonoBehaviour
{
	public float duration = 1f;
	/// Share of the text shown, 0..1; setting 1 finishes the play on the next Update.
	public float progress;
	public UnityEvent onStart = new UnityEvent();
	public UnityEvent onComplete = new UnityEvent();
	bool _Playing;

	public void Play()
	{
		progress = 0f;
		_Playing = true;
		onStart.Invoke();
	}

	void Update()
	{
		if (!_Playing)
			return;
		progress = duration > 0f ? Mathf.Min(1f, progress + Time.deltaTime / duration) : 1f;
		if (progress >= 1f)
		{
			_Playing = false;
			onComplete.Invoke();
		}
	}
}
