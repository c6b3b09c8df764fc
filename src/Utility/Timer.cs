using System;
using UnityEngine;
using UnityEngine.Events;

namespace LansaNo.Utility
{
/// <summary>
/// タイマークラス.
/// </summary>
public class Timer : MonoBehaviour
{
	//============================
	// 変数.
	//============================

	/// <summary>タイマー用秒数変数.</summary>
	private float _Timer;

	/// <summary>コールバック用.</summary>
	private UnityAction _Callback;

	/// <summary>ゲームオブジェクト破棄フラグ.</summary>
	private bool _IsDestroyGo;

	//============================
	// メソッド.
	//============================

	void Start()
	{
		
	}

	void Update ()
	{
		//--------------------
		// タイマー減算.
		//--------------------
		_Timer -= Time.deltaTime;
		// A sec of zero or less fires on the first Update. The timer removes itself, so it fires
		// only once.
		if (_Timer <= 0.0f)
		{
			// Call must have run before the first Update, or _Callback is null.
			_Callback();

			if(_IsDestroyGo)
			{
				UnityEngine.Object.Destroy(gameObject);
			}
			else
			{
				// On a caller's GameObject, only this component is removed.
				UnityEngine.Object.Destroy(this);
			}
		}
	}
	
	//--------------------
	// タイマーセット.
	//--------------------
	public void Call(float sec, UnityAction cb, bool isDestroyGo)
	{
		_Timer = sec;
		_Callback = cb;
		_IsDestroyGo = isDestroyGo;
	}

	/// <summary>
	/// public用メソッド
	/// 使いたいところで、
	/// Timer.Set( 5.2f , () => this.Callback() );　を呼び出し、
	/// コールバックを登録する
	/// </summary>
	/// <param name="sec"></param>
	public static void Set(float sec, UnityAction cb)
	{
		// Uses its own empty GameObject, destroyed along with the timer.
		Timer timer = new GameObject().AddComponent<Timer>();
		timer.Call(sec, cb, true);
	}

	/// <summary>
	/// public用メソッド
	/// 使いたいところで、
	/// Timer.Set( go ,5.2f , () => this.Callback() );　を呼び出し、
	/// コールバックを登録する
	/// </summary>
	/// <param name="sec"></param>
	public static void Set(GameObject go, float sec, UnityAction cb)
	{
		go.AddComponent<Timer>().Call(sec, cb, false);
	}
}
}
