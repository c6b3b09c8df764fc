// Stand-in for the DOTween library's namespace DG.Tweening (not available here): imported by the game, nothing of it is called.
namespace DG.Tweening
{
	static class DOTween { }
}
