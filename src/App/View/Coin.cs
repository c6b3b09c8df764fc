/*
 * Writes each value from GameController's coin stream into this object's Text, formatted through
 * ToUnit.
 */
using UnityEngine;

namespace LansaNo.App.View
{
using LansaNo.Core;
using UniRx;
/// <summary>
/// 所持コインを表示するクラス.
/// </summary>
public class Coin : MonoBehaviour
{
	void Awake()
	{
		var text = gameObject.GetText();

		var gc = Singleton<GameController>.Instance;

		gc.StreamCoin
						.Subscribe(coin =>
						{
							text.text = string.Format("{0}", coin.ToUnit());
						});
	}
}
}
