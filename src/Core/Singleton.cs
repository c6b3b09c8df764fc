/*
 * Gives each component type T one shared instance, found lazily with FindObjectOfType on first
 * access and cached in a static field per T. Destroy only clears that cache; the GameObject stays.
 */
using UnityEngine;

namespace LansaNo.Core
{
	/// <summary>
	/// シングルトン
	/// </summary>
	public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
	{
		//============================================================
		// 変数
		//============================================================
		/// <summary>唯一のインスタンス</summary>
		static T instance;


		//============================================================
		// 関数
		//============================================================
		/// <summary>アクセスプロパティ</summary>
		static public T Instance
		{
			get
			{
				if( instance == null )
				{
					instance = (T)FindObjectOfType(typeof(T));
				}
				return instance;
			}
		}

		/// <summary>破棄する</summary>
		public void Destroy()
		{
			instance = null;
		}
	}
}
