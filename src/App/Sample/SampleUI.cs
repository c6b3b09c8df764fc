/*
 * Test harness for the action base class and the UI helpers. Start runs a one-shot update, a log
 * delayed by one second, and a score stream that counts up each second and is exposed by
 * GetSubject. The click handlers chain fades and open popups with logged callbacks.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UniRx;
using LansaNo.Core;
using LansaNo.Core.UI;
using LansaNo.Ad;

namespace LansaNo.App.Sample {
public class SampleUI : LansaNo.Utility.ActionBase, IObservableScore {
	private Subject<int> _SubjectScore = new Subject<int>();

	private void Start() {
		_Update = () => {
			// Updateのテスト
			Debug.Log("update test");
			// Calling SetNothing from inside the update clears it, so the log appears only on the
			// first update.
			SetNothing();
		};
		// DelayActionのテスト
		DelayAction(1f, () => {
			Debug.Log("DelayAction test");
		});

		int score = 0;
		// AddTo ties the interval to this GameObject, so it stops when the object is destroyed.
		// The first score sent is 0.
		Observable.Interval(System.TimeSpan.FromSeconds(1)).Subscribe(_ => {
			_SubjectScore.OnNext(score++); 
		}).AddTo(gameObject);
	}

	public System.IObservable<int> GetSubject() {
		return _SubjectScore;
	}

	public void OnClickTestFade() {
		// Fadeのテスト
		Singleton<FadeManager>.Instance.BlackOut(.5f, () => {
			Singleton<FadeManager>.Instance.BlackIn(.5f, () => {
				Singleton<FadeManager>.Instance.WhiteOut(1f, () => {
					Singleton<FadeManager>.Instance.WhiteIn(1f, null);
				});
			});
		});
	}

	public void OnClickTestPopup() {
		// ポップアップのテスト
		UIManager.Instance.Show("SamplePopup1")
			.SetClose(() => {
				Debug.Log("ShowSamplePopup1 close");
			});
	}

	public void OnClickTestShare() {
		// ポップアップのテスト(決定キャンセル付き)
		UIManager.Instance.Show("SamplePopup2")
			.SetDecide(() => {
				Debug.Log("ShowSamplePopup2 decide");
			})
			.SetCancel(() => {
				Debug.Log("ShowSamplePopup2 cancel");
			})
			.SetClose(() => {
				Debug.Log("ShowSamplePopup2 close");
			});
	}

	public void OnClickTestPooler() {
		// Poolerのテスト
	}
}
}
