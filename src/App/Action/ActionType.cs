/*
 * Values take integers from their declaration order, so reordering them changes the numbers stored
 * for each kind.
 */
namespace LansaNo.App.Action
{
	/// <summary>
	/// ActionGeneratorが付けるアクションの種類
	/// </summary>
	public enum ActionType
	{
		Idol,
		Line,
		PingPong,
		ZigZag,
		Circle,
		Spiral,
		Zone,
		Curve,
	}
}
