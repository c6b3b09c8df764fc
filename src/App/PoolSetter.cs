/*
 * Exposes an inspector-set count, 10 by default, through a read-only property.
 */
using UnityEngine;
namespace LansaNo.App
{
	public class PoolSetter : MonoBehaviour
	{
		[SerializeField]
		int _Num = 10;
		public int Num { get { return _Num; } }
	}
}
