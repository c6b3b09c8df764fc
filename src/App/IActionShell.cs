namespace LansaNo.App
{
	/// <summary>
	/// 弾のアクション
	/// </summary>
	public interface IActionShell
	{
		/// <summary>
		/// Hooks for when a shell's action starts and when it finishes.
		/// </summary>
		void StartShell();
		void FinishShell();
	}
}
