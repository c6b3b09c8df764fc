/*
 * Fires the Animator's IsPlay trigger on every Death event; the Animator controller's transitions
 * decide what plays.
 */
using UnityEngine;

namespace LansaNo.App.View
{
using LansaNo.Core;
using UniRx;
/// <summary>
/// ダメージ時の画面演出クラス.
/// </summary>
public class DamageScreen : MonoBehaviour
{
	void Start()
	{
		var anim = GetComponent<Animator>();

		var gc = Singleton<GameController>.Instance;
		gc.StreamEvent
						.Where(s => s == GameEvent.Death)
						.Subscribe(_ => 
						{
							anim.SetTrigger("IsPlay");
						});
	}
}
}
