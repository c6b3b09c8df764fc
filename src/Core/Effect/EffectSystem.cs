/*
 * Singleton that builds one Pooler per configured EffectPool in Awake, indexed by effect number.
 * Activate takes an instance from the matching pooler and reparents it when a parent is given. It
 * then places the instance at a world position and starts a coroutine that returns it after that
 * pool's Life seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LansaNo.Utility;

namespace LansaNo.Core.Effect
{
	/// <summary>
	/// エフェクト (番号毎のプレハブをプールして出す)
	/// </summary>
	abstract public class EffectSystem : Singleton<EffectSystem>
	{
		/// <summary>プール</summary>
		[System.Serializable]
		public class EffectPool
		{
			/// <summary>プレハブ</summary>
			public GameObject Prefab;
			/// <summary>最初に作っておく数</summary>
			public int Num = 1;
			/// <summary>表示秒数</summary>
			public float Life = 1.0f;
		}

		/// <summary>エフェクト番号順のプール</summary>
		[SerializeField]
		EffectPool[] _Pool;

		List<Pooler> _Pooler = new List<Pooler>();

		void Awake()
		{
			foreach (var pool in _Pool)
			{
				_Pooler.Add(new Pooler(pool.Prefab, transform, pool.Num));
			}
		}

		/// <summary>id 番のエフェクトをワールド座標に出す</summary>
		public void Activate(int id, Vector3 wpos, Transform parent)
		{
			var go = _Pooler[id].Get();
			if (parent != null)
			{
				// The parent is set before the position is assigned, so the world position below
				// wins whatever the parent's transform.
				go.transform.SetParent(parent, false);
			}
			go.transform.position = wpos;
			StartCoroutine(Free(id, go));
		}

		/// <summary>表示秒数が過ぎたらプールに戻す</summary>
		IEnumerator Free(int id, GameObject go)
		{
			// Life is read from the pool entry with the same id, so _Pool and _Pooler must keep
			// the same order.
			yield return new WaitForSeconds(_Pool[id].Life);
			_Pooler[id].Free(go);
		}
	}
}
