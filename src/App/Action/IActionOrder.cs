namespace LansaNo.App.Action
{
	/// <summary>
	/// 開始の種類
	/// </summary>
	public enum StartType
	{
		Immediately,	// すぐに開始
		Time,			// 指定秒後に開始
	}

	/// <summary>
	/// GenerateDirectorから順に要求されるアクション
	/// </summary>
	public interface IActionOrder
	{
		/// <summary>
		/// GenerateDirector calls this once, when the start condition is first met. IsDone is
		/// polled every frame after that.
		/// </summary>
		void OrderAction();
		void DoneAction();
		bool IsDone();
		StartType GetStartType();
		/// <summary>
		/// Seconds to wait before starting. GenerateDirector reads it only for StartType.Time.
		/// </summary>
		float GetStartDelay();
	}

	/// <summary>
	/// 敵に付くアクション
	/// </summary>
	public interface IActionEnemy
	{
		void StartAction();
		void FinishAction();
	}

	/// <summary>
	/// データで動くアクション
	/// </summary>
	public interface IAction
	{
		void SetData(ActionDataBase data);
		void StartAction();
		void FinishAction();
		ActionConditionData GetConditionData();
		bool CanChangeAction();
	}

	/// <summary>
	/// 敵の編隊を指揮する
	/// </summary>
	public interface IActionDirector
	{
		/// <summary>生成した敵が倒された</summary>
		void DeadAction();
	}
}
