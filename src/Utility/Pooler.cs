/*
 * Object pool for one prefab. The constructor pre-creates inactive copies under a parent; Get pops
 * one and activates it, or makes a new one when the stack is empty; Free deactivates an object and
 * pushes it back; Destroy destroys every pooled copy and clears the pool.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

namespace LansaNo.Utility
{
public class Pooler
{
	//---------------------------
	// 変数
	//---------------------------

	// スタック
	Stack _Stack = new Stack();

	// 親オブジェクト
	Transform _Parent = null;

	// オリジナル
	GameObject _Original = null;

	/// <summary>
	/// コンストラクタ
	/// </summary>
	public Pooler( GameObject original , Transform parent , int num )
	{
		// オリジナル
		_Original = original;

		// 親オブジェクト
		_Parent = parent;

		// 生成スタック.
		for( int i = 0 ; i < num ; i++ )
		{
			// 生成
			var go = UnityEngine.Object.Instantiate( _Original );

			// 親を設定
			go.transform.SetParent( _Parent , false );

			// 非アクティブに
			go.SetActive( false );

			// スタックに格納
			_Stack.Push( go );
		}
	}

	/// <summary>
	/// 取得
	/// </summary>
	public GameObject Get( bool noCreate = false )
	{
		GameObject ret = null;

		if( 0 < _Stack.Count )
		{
			// スタックから取り出す
			ret = _Stack.Pop() as GameObject;
		}
		else
		{
			//　無ければ、新たに生成する.
			if(!noCreate)
			{
				// Objects made here are not tracked anywhere; they join the pool only when passed
				// to Free.
				ret = UnityEngine.Object.Instantiate( _Original );
				ret.transform.SetParent( _Parent , false );
			}
		}

		// アクティブに.
		if( ret == null ) { return null; }
		// With noCreate set and the stack empty, the method has already returned null before this
		// point.
		ret.SetActive( true );

		return ret;
	}

	/// <summary>
	/// 開放
	/// </summary>
	public void Free( GameObject go )
	{
		// After Destroy, objects handed back are destroyed instead of pooled.
		if( _Stack == null )
		{
			UnityEngine.Object.Destroy( go );
			return;
		}

		// 非アクティブに.
		go.SetActive( false );

		// 親を設定.
		go.transform.SetParent( _Parent , false );

		// スタックに格納.
		_Stack.Push( go );
	}

	public void Destroy()
	{
		while( 0 < _Stack.Count )
		{
			// Only objects on the stack are destroyed; copies still handed out stay in the scene.
			UnityEngine.Object.Destroy( _Stack.Pop() as UnityEngine.Object );
		}

		_Stack = null;
		_Parent = null;
		_Original = null;
	}
}
}
