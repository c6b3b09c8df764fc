using UnityEngine.Events;

namespace LansaNo.Utility
{
/// <summary>
/// プールされるオブジェクト
/// </summary>
public interface IPooler
{
	/// <summary>有効化 終了時にactFinishedを呼ぶ</summary>
	void Activation(UnityAction actFinished);

	/// <summary>無効化</summary>
	void Invalidation();
}
}
