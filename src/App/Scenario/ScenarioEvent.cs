/*
 * Plays a scripted scenario scene. Sequence walks numbered steps for the current event number,
 * round and prefix, looking up map, black, human and death text for each. It ends at the first
 * step that has none of the four. Each non-empty section fades its panel in, waits, and runs
 * PlayText until the player taps through every line, then fades the panel out while the next one
 * starts. At the end the screen blacks out, all tweens are cancelled and ScenarioFinished is sent.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using LansaNo.Core;
using LansaNo.Ad;
using LansaNo.Utility;

namespace LansaNo.App.Scenario
{
	/// <summary>
	/// シナリオ
	/// </summary>
	public class ScenarioEvent : ActionBase
	{
		[SerializeField]
		GameObject _WorldMap = null;
		[SerializeField]
		GameObject _Black = null;
		[SerializeField]
		GameObject _Human = null;
		[SerializeField]
		GameObject _Death = null;
		[SerializeField]
		CanvasGroup _CanvasGroup = null;
		[SerializeField]
		Text _Text = null;
		[SerializeField]
		TypefaceAnimator _Anim = null;
		[SerializeField]
		Camera _Camera = null;
		[SerializeField]
		GameObject _TargetMap = null;
		[SerializeField]
		GameObject _ImageHuman = null;
		[SerializeField]
		GameObject _TargetHuman = null;
		[SerializeField]
		GameObject _TargetHumanMini = null;
		[SerializeField]
		GameObject[] _PositionMap = null;
		[SerializeField]
		GameObject[] _PositionHuman = null;
		[SerializeField]
		Vector2[] _HumanCenterPos = null;
		[SerializeField]
		float _TransitionSec = 0.3f;
		[SerializeField]
		float _TransitionAfterSec = 0.5f;
		[SerializeField]
		float _RotateSec = 5.0f;
		[SerializeField]
		float _FadeSec = 1.0f;
		[SerializeField]
		float _FirstTimeSec = 2.0f;

		/// <summary>
		/// Read once when Sequence starts, so they must be set before this component's Start;
		/// EventNo is one-based and indexes the position arrays.
		/// </summary>
		public static int EventNo { get; set; }
		public static string EventPrefix { get; set; } = string.Empty;

		private void Awake()
		{

			// Creates a FadeManager when none exists, because the end of the sequence uses its
			// BlackOut.
			if (Singleton<FadeManager>.Instance == null)
			{
				new GameObject("FadeManager").AddComponent<FadeManager>();
			}
		}

		void Start()
		{
			StartCoroutine(Sequence());
			var bgm = EventPrefix.Equals("Ending") ? SoundManager.Bgm.Game4 : SoundManager.Bgm.Game3;
			SoundManager.Instance.PlayBgm(bgm, 1.0f);

			_Camera.orthographicSize *= AdUtility.ScalingAspect2();
		}

		IEnumerator Sequence()
		{
			var save = SaveManager.Instance.Game;
			var no = EventNo;
			var round = save.ScenarioFlag.Round;
			var index = 1;
			bool isTransition = false;
			var prefix = EventPrefix;
			bool isBlack = false;
			var defaultAimRedMarkPos = _TargetHumanMini.transform.position;
			while (true)
			{
				var textWorld = TextData.GetScenario(no, round, prefix + index + "_Map").Param0;
				var textBlack = TextData.GetScenario(no, round, prefix + index + "_Black").Param0;
				var textHuman = TextData.GetScenario(no, round, prefix + index + "_Human").Param0;
				var textDeath = TextData.GetScenario(no, round, prefix + index + "_Death").Param0;
				// Keys are prefix, step number and section name; for example, step 2 with prefix
				// Ending reads Ending2_Map.
				if (textWorld == null && textBlack == null && textHuman == null && textDeath == null) { break; }

				// The black overlay faded out in the previous step is brought back to full alpha.
				if (isBlack)
				{
					isBlack = false;
					LeanTween.alpha(_Black, 1.0f, _TransitionSec);
				}

				if (textWorld?.Count > 0)
				{
					_TargetMap.SetActive(round <= 1); //２回目以降は出さない(4548)
					_TargetMap.transform.position = _PositionMap[no - 1].transform.position;
					// Spins the marker two full turns per _RotateSec in a loop; the id is kept so
					// the fade-out can cancel it.
					var rootMapId = LeanTween.rotateZ(_TargetMap.transform.GetChild(0).gameObject, 1.0f * -720, _RotateSec).setLoopCount(999).uniqueId;
					LeanTween.alpha(_WorldMap, 0, 0);
					yield return null;
					// isTransition is true while the previous panel is still fading out, so the
					// new one waits that fade's length before appearing.
					if (isTransition) { yield return new WaitForSeconds(_TransitionSec); }
					_WorldMap.SetActive(true);
					LeanTween.alpha(_WorldMap, 1.0f, _TransitionSec);
					yield return new WaitForSeconds(index == 1 ? _FirstTimeSec : _TransitionAfterSec);
					yield return PlayText(textWorld);
					isTransition = true;
					LeanTween.alpha(_WorldMap, 0, _TransitionSec).setOnComplete(() => {
						isTransition = false;
						_WorldMap.SetActive(false);
						LeanTween.cancel(rootMapId);
					});
				}

				if (textBlack?.Count > 0)
				{
					LeanTween.alpha(_Black, 0, _TransitionSec);
					yield return new WaitForSeconds(index == 1 ? _FirstTimeSec : _TransitionAfterSec);
					yield return PlayText(textBlack);
					isBlack = true;
				}

				if (textHuman?.Count > 0)
				{
					// Offsets the image from the center by the marker point times the image's x
					// scale: center (0,0), marker (1,2) and scale 2 give (-2,-4).
					Vector3 offset = (Vector3)_HumanCenterPos[no - 1] - _PositionHuman[no - 1].transform.position * _ImageHuman.transform.localScale.x;
					_TargetHuman.transform.position = _HumanCenterPos[no - 1];
					_ImageHuman.transform.position = offset;
					var rootHumanId = LeanTween.rotateZ(_TargetHuman.transform.GetChild(0).gameObject, 1.0f * -720, _RotateSec).setLoopCount(999).uniqueId;
					_TargetHumanMini.transform.position = (defaultAimRedMarkPos) + _PositionHuman[no - 1].transform.position * _TargetHumanMini.transform.localScale.x;
					var rootHumanMiniId = LeanTween.rotateZ(_TargetHumanMini.transform.GetChild(0).gameObject, 1.0f * -720, _RotateSec).setLoopCount(999).uniqueId;
					if (isTransition) { yield return new WaitForSeconds(_TransitionSec); }
					LeanTween.alpha(_Human, 0, 0);
					yield return null;
					_Human.SetActive(true);
					LeanTween.alpha(_Human, 1.0f, _TransitionSec);
					yield return new WaitForSeconds(index == 1 ? _FirstTimeSec : _TransitionAfterSec);
					yield return PlayText(textHuman);
					isTransition = true;
					LeanTween.alpha(_Human, 0, _TransitionSec).setOnComplete(() => {
						isTransition = false;
						_Human.SetActive(false);
						LeanTween.cancel(rootHumanId);
						LeanTween.cancel(rootHumanMiniId);
					});
				}

				if (textDeath?.Count > 0)
				{
					LeanTween.alpha(_Death, 0, 0);
					yield return null;
					if (isTransition) { yield return new WaitForSeconds(_TransitionSec); }
					_Death.SetActive(true);
					LeanTween.alpha(_Death, 1.0f, _TransitionSec);
					yield return new WaitForSeconds(index == 1 ? _FirstTimeSec : _TransitionAfterSec);
					yield return PlayText(textDeath);
					isTransition = true;
					LeanTween.alpha(_Death, 0, _TransitionSec).setOnComplete(() => {
						isTransition = false;
						_Death.SetActive(false);
					});
				}

				index++;
			}

			// The BGM fade below runs alongside the blackout, while tweens are cancelled and the
			// event is sent only when the blackout completes.
			Singleton<FadeManager>.Instance.BlackOut(_FadeSec, () => {
				LeanTween.cancelAll();
				Singleton<GameController>.Instance.SendEvent(GameEvent.ScenarioFinished);
			});
			SoundManager.Instance.StopBgm(SoundManager.Bgm.None, _FadeSec);
		}

		IEnumerator PlayText(List<string> texts)
		{
			bool isComplete = false;
			var index = 0;

			// Listeners are added per call and removed at the end, so they do not pile up across
			// sections.
			_Anim.onStart.AddListener(() => { isComplete = false; });
			_Anim.onComplete.AddListener(() => { isComplete = true; });
			// Shows the next line, animating for one second per ten characters (25 characters take
			// 2.5 seconds); texts must be non-empty.
			var func = (UnityAction)(() => { _Text.text = texts[index++]; _Anim.duration = _Text.text.Length / 10.0f; _Anim.Play(); });

			bool isLoop = true;

			LeanTween.alphaCanvas(_CanvasGroup, 1.0f, 0.3f);
			func();
			// A press already held when the text starts is ignored on release, so the tap that
			// closed the previous line does not skip this one.
			bool isTapping = Input.GetMouseButtonDown(0) || Input.GetMouseButton(0);
			while (isLoop)
			{
				if (Input.GetMouseButtonUp(0))
				{
					if (isTapping)
					{
						isTapping = false;
					}
					else if (isComplete)
					{
						// After the last line, the canvas fades out ignoring time scale, and the
						// loop ends when that fade completes.
						if (index < texts.Count) { func(); }
						else { LeanTween.alphaCanvas(_CanvasGroup, 0.0f, 0.3f).setIgnoreTimeScale(true).setOnComplete(() => { isLoop = false; }); }
					}
					else
					{
						// A tap mid-animation jumps to the end of the line instead of advancing.
						_Anim.progress = 1.0f;
					}
				}
				yield return null;
			}

			_Anim.onStart.RemoveAllListeners();
			_Anim.onComplete.RemoveAllListeners();
		}

		public static bool IsExistScenario(int no, string prefix)
		{
			var save = SaveManager.Instance.Game;
			var round = save.ScenarioFlag.Round;
			// True when step 1 of any of the four sections has lines for this event, round and
			// prefix.
			return (TextData.GetScenario(no, round, prefix + "1_Map").Param0?.Count ?? 0) +
					(TextData.GetScenario(no, round, prefix + "1_Black").Param0?.Count ?? 0) +
					(TextData.GetScenario(no, round, prefix + "1_Human").Param0?.Count ?? 0) +
					(TextData.GetScenario(no, round, prefix + "1_Death").Param0?.Count ?? 0)
					> 0;
		}
	}
}
