/*
 * Fades a full-screen black or white overlay and keeps one instance across scene loads. The Black
 * and White methods set the state, duration and an optional callback. Update moves the alpha each
 * frame and fires the callback when time is up, and OnGUI paints the overlay.
 */
using UnityEngine;
using UnityEngine.Events;


namespace LansaNo.Core
{
	public class FadeManager : Singleton<FadeManager>
	{
		enum Fade
		{
			None,
			FadeIn,
			FadeOut,
			Max
		}

		Texture2D _Texture;
		float _FadeAlpha;

		bool _IsFading;
		Fade _FadeState;
		float _FadeSecMax;
		float _FadeSec;
		UnityAction _CallbackFinished;
		float _Color;

		public bool IsTransition { get; set; }
		public bool IsFading { get { return (_IsFading); } }


		public void Awake()
		{
			var m = Singleton<FadeManager>.Instance;
			if (m != this) {
				Destroy(gameObject);
				return;
			}
			DontDestroyOnLoad(gameObject);

			// One white pixel, stretched over the screen and tinted by GUI.color, is the whole
			// overlay.
			_Texture = new Texture2D(1, 1, TextureFormat.ARGB32, false);
			_Texture.SetPixel(0, 0, Color.white);
			_Texture.Apply();

			IsTransition = true;
		}

		public void OnGUI()
		{
			if (_FadeState == Fade.None) { return; }

			GUI.color = new Color(_Color, _Color, _Color, _FadeAlpha);
			GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), _Texture);
		}

		public void Update()
		{
			switch (_FadeState) {
				case Fade.FadeIn:
					_FadeSec += Time.deltaTime;
					// Mathf.Lerp clamps its factor, so with sec 0.5 the alpha is 0.5 after 0.25 s
					// and then stays at the end value.
					_FadeAlpha = Mathf.Lerp(1f, 0f, _FadeSec / _FadeSecMax);
					break;

				case Fade.FadeOut:
					_FadeSec += Time.deltaTime;
					_FadeAlpha = Mathf.Lerp(0f, 1f, _FadeSec / _FadeSecMax);
					break;
			}

			if (_FadeSec >= _FadeSecMax) {
				_IsFading = false;
				if (_FadeState == Fade.FadeIn) {
					IsTransition = true;
				}
				if (_CallbackFinished != null) {
					_CallbackFinished();
					// The callback may start another fade, which stores its own callback; that new
					// callback is kept, not cleared.
					if (!_IsFading) {
						_CallbackFinished = null;
					}
				}
			}
		}

		public void BlackIn(float sec, UnityAction func = null)
		{
			_Color = 0f;

			// Asking for the state already reached, with no fade running, runs the callback at
			// once and starts no fade.
			if (_FadeState == Fade.FadeIn && !_IsFading) {
				func?.Invoke();
				return;
			}

			_FadeState = Fade.FadeIn;
			_FadeSec = 0f;
			_FadeSecMax = sec;
			_CallbackFinished = func;
			_IsFading = true;
		}

		public void BlackOut(float sec, UnityAction func = null)
		{
			_Color = 0f;

			if (_FadeState == Fade.FadeOut && !_IsFading) {
				func?.Invoke();
				return;
			}

			_FadeState = Fade.FadeOut;
			_FadeSec = 0f;
			_FadeSecMax = sec;
			_CallbackFinished = func;
			_IsFading = true;

			IsTransition = false;
		}

		public void WhiteIn(float sec, UnityAction func = null) { BlackIn(sec, func); _Color = 1f; }
		public void WhiteOut(float sec, UnityAction func = null) { BlackOut(sec, func); _Color = 1f; }
	}
}
