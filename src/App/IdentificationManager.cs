/*
 * Hands out increasing integer IDs through GetID, starting at 1, and restarts the count whenever
 * the game status goes to Init.
 */
using UnityEngine;
using UniRx;
using LansaNo.Core;
using LansaNo.App;

namespace LansaNo.App {
/// <summary>
/// 管理するクラス
/// </summary>
public class IdentificationManager : MonoBehaviour,IID{

	private int Id = 0;

	void Start(){
		GameController.Instance.StreamStatus
		.Where(s => s == GameStatus.Init)
		.Subscribe(_ => { 
			Id = 0;
		});
	}

	public int GetID(){
		return ++Id;
	}
}
}
