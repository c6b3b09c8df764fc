/*
 * Keeps one pooler per prefab name, each created under this object's transform on first request
 * and reused afterward. Whenever the stage index changes away from the last seen stage, every
 * pooler is destroyed and the table is emptied.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using UniRx;
using LansaNo.Core;
using LansaNo.Utility;

namespace LansaNo.App
{
	/// <summary>
	/// プールマネージャ
	/// </summary>
	public class PoolManager : MonoBehaviour
	{
		Dictionary<string, Pooler> _Pooler = new Dictionary<string, Pooler>();

		void Start()
		{
			int stageIndex = SaveManager.Instance.Game.ProgressStageIndex;

			// 開始ステージが更新時はクリアしてない事があるかもしれないので全削除
			Singleton<GameController>.Instance.StreamStageIndex.Where(index => stageIndex != index)
				.Subscribe(index => {
					stageIndex = index;
					_Pooler.ToList().ForEach(x => x.Value.Destroy());
					_Pooler.Clear();
				});
		}

		public Pooler Setup(GameObject go, int num)
		{
			Pooler pooler = null;

			// Keyed by name, so a second prefab with the same name gets the first one's pooler and
			// its num is ignored.
			if (!_Pooler.ContainsKey(go.name))
			{
				pooler = new Pooler(go, transform, num);
				_Pooler.Add(go.name, pooler);
			}
			else
			{
				pooler = _Pooler[go.name];
			}

			return pooler;
		}
	}
}
