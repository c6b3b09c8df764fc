/*
 * Makes the HUD canvas group fully opaque on each Init status and fades it to transparent over
 * half a second on GameOver.
 */
using UnityEngine;

namespace LansaNo.App.View
{
using LansaNo.Core;
using UniRx;
/// <summary>
/// HUDキャンバスの管理クラス.
/// </summary>
public class CanvasHud : MonoBehaviour
{
	void Awake()
	{
		var canvas = GetComponent<CanvasGroup>();

		var gc = Singleton<GameController>.Instance;
		gc.StreamStatus
						.Where(s => s == GameStatus.Init)
						.Subscribe(_ => 
						{
							canvas.alpha = 1.0f;
						});

		gc.StreamStatus
						.Where(s => s == GameStatus.GameOver)
						.Subscribe(_ => 
						{
							// Only alpha is tweened; the group's interactable and raycast settings
							// stay as they are.
							LeanTween.alphaCanvas(canvas, 0f, 0.5f);
						});
	}
}
}
