/*
 * Popup that shows the latest score from the IObservableScore on _SampleUI, ignoring values that
 * arrive while its own UI is inactive.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using LansaNo.Core;
using LansaNo.Core.UI;

namespace LansaNo.App.Sample {
public class SamplePopup1 : UIBase {
	[SerializeField] GameObject	_SampleUI;
	private void Start() {
		var textScore = _UI.FindEx("TextScore").GetText();
		_SampleUI.GetComponent<IObservableScore>().GetSubject().Where(_ => _UI.activeSelf).Subscribe( d => {
			textScore.text = $"{d}";
		});
	}

	private void Update() {
	}
}
}
