/*
 * A MonoBehaviour base whose Update runs the swappable _Update delegate each frame, and SetNothing
 * stops that work. Delayed, repeating and next-frame actions all run through the Wait coroutine on
 * this component. Screen bounds come from a camera, are widened by OuterMargin and are stored in
 * static fields that every instance shares.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;

namespace LansaNo.Utility
{
/// <summary>
/// アクションの基底クラス
/// 毎フレームの処理(_Update)と、コルーチンによる遅延・周期処理、画面範囲の判定を持つ
/// </summary>
public class ActionBase : MonoBehaviour
{
	/// <summary>画面外判定の余白(ワールド座標)</summary>
	const float OuterMargin = 2f;

	/// <summary>画面範囲(余白込み)のワールド座標 全アクションで共有</summary>
	protected static Vector2? _WorldMinPos, _WorldMaxPos;

	/// <summary>毎フレームの処理</summary>
	protected UnityAction _Update = Utility.Nothing;

	protected virtual void Update()
	{
		_Update();
	}

	/// <summary>毎フレームの処理を止める</summary>
	protected void SetNothing()
	{
		_Update = Utility.Nothing;
	}

	/// <summary>sec秒後に1回実行</summary>
	public void DelayAction(float sec, UnityAction act)
	{
		StartCoroutine(Wait(new WaitForSeconds(sec), act, false));
	}

	/// <summary>sec秒毎に実行 firstなら開始時にも実行</summary>
	protected void IntervalAction(float sec, UnityAction act, bool first)
	{
		if (first) act();
		// The loop never ends by itself. It stops only when this component's coroutines are
		// stopped or its GameObject is deactivated or destroyed.
		StartCoroutine(Wait(new WaitForSeconds(sec), act, true));
	}

	/// <summary>次のフレームで実行</summary>
	protected void NextFrameAction(UnityAction act)
	{
		// A null yield resumes on the next frame, so act runs one frame later.
		StartCoroutine(Wait(null, act, false));
	}

	IEnumerator Wait(YieldInstruction wait, UnityAction act, bool loop)
	{
		do
		{
			// In a loop the same WaitForSeconds is reused for each period.
			yield return wait;
			act();
		} while (loop);
	}

	/// <summary>カメラ(null ならメインカメラ)の表示範囲から画面範囲を設定</summary>
	protected static void SetupScreenPos(Camera cam = null)
	{
		cam = cam ?? Camera.main;
		var margin = new Vector2(OuterMargin, OuterMargin);
		// Viewport (0,0) is the bottom-left corner and (1,1) is the top-right. The Vector2 cast
		// drops z. Example: an orthographic camera at the origin with size 5 and aspect 16:9 gives
		// min (-10.9,-7) and max (10.9,7) after the 2-unit margin.
		_WorldMinPos = (Vector2)cam.ViewportToWorldPoint(Vector3.zero) - margin;
		_WorldMaxPos = (Vector2)cam.ViewportToWorldPoint(Vector3.one) + margin;
	}

	/// <summary>画面範囲の外にいるか</summary>
	protected bool IsOuterScreen()
	{
		// Bounds are set up once. If the camera later moves or resizes, they stay stale until
		// SetupScreenPos is called again.
		if (!_WorldMinPos.HasValue) SetupScreenPos();
		Vector2 pos = transform.position;
		return pos.x < _WorldMinPos.Value.x || pos.y < _WorldMinPos.Value.y || pos.x > _WorldMaxPos.Value.x || pos.y > _WorldMaxPos.Value.y;
	}

	/// <summary>画面範囲の下に抜けたか(敵の消滅域)</summary>
	protected bool IsDeadZone()
	{
		if (!_WorldMinPos.HasValue) SetupScreenPos();
		// Only the bottom edge counts, so an object above or beside the screen is not in the dead
		// zone.
		return transform.position.y < _WorldMinPos.Value.y;
	}
}
}
