/*
 * Result screen that animates earned coins flying to a target while the total counts up. The
 * header uses the stage name for the stage index plus one. Coin and total coin are cached from
 * game streams. Opening the screen resets the retry guard, animates the earned coins, then sends
 * UIEvent.Result, which the bonus button listens for. A later Present event replays the animation
 * with the bonus coin amount. Decide triggers a retry at most once per opening.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using LansaNo.App.Tutorial;
using LansaNo.Core;
using LansaNo.Core.UI;

namespace LansaNo.App.View
{
	public class Result : UIBase
	{
		protected override string HeaderTextId { get { return _StageNameTextId; } }
		public override bool IsEnableBg { get { return false; } }

		[SerializeField]
		CanvasGroup _CanvasGroupCoin = null;
		[SerializeField]
		Transform _CoinMoveTarget = null;
		[SerializeField]
		Text _TextAddCoin = null;
		[SerializeField]
		Text _TextTotalCoin = null;
		[SerializeField]
		float _CoinMoveSec = 1f;
		[SerializeField]
		float _CoinMoveDelay = 0.5f;
		[SerializeField]
		float _TotalCoinCountupSec = 1f;
		string _StageNameTextId;
		bool _IsRetry;
		CustomInteger _Coin;
		CustomInteger _TotalCoin;
		Vector2 _DefaultPosition;

		void Start()
		{
			var game = Singleton<GameController>.Instance;
			var ui = UIManager.Instance;
			game.StreamStageIndex.Subscribe(v => _StageNameTextId = StageName.GetId(v + 1));
			ui.StreamEvent
				.Where(x => x == UIEvent.Present)
				.Subscribe(_ => AnimCoin(game.GetPresentCoin));
			game.StreamCoin.Subscribe(x => _Coin = x);
			game.StreamTotalCoin.Subscribe(x => _TotalCoin = x);
			// Each animation restarts the coin group from this saved position.
			_DefaultPosition = _CanvasGroupCoin.transform.position;
		}

		public override void OnOpen()
		{
			base.OnOpen();
			_IsRetry = false;
			AnimCoin(_Coin);
			UIManager.Instance.SendEvent(UIEvent.Result);
		}

		public override void OnDecide()
		{
			// Repeated decide presses after the first are ignored until OnOpen clears the flag.
			if(_IsRetry)
			{
				return;
			}
			_IsRetry = true;
			// Every running tween, including the coin count-up, is cancelled before the retry
			// status is sent.
			LeanTween.cancelAll(true);
			base.OnDecide();
			Singleton<GameController>.Instance.SendStatus(GameStatus.Retry);
		}

		void AnimCoin(CustomInteger add)
		{
			_CanvasGroupCoin.alpha = 1;
			_CanvasGroupCoin.transform.position = _DefaultPosition;
			LeanTween.alphaCanvas(_CanvasGroupCoin, 0f, _CoinMoveSec).setDelay(_CoinMoveDelay);
			LeanTween.move(_CanvasGroupCoin.gameObject, _CoinMoveTarget.position, _CoinMoveSec).setDelay(_CoinMoveDelay);
			// Example: total 1000 and add 200 start the text at 800, show 900 at v = 0.5 and end
			// at 1000.
			CustomInteger startCoin = _TotalCoin - add;
			_TextAddCoin.text = string.Format("{0}", add.ToUnit());
			_TextTotalCoin.text = string.Format("{0}", startCoin.ToUnit());
			// The count-up waits until the coins finish moving: 0.5 s delay plus 1 s move, or 1.5
			// s with the defaults.
			LeanTween.value(0f, 1f, _TotalCoinCountupSec)
				.setDelay(_CoinMoveSec + _CoinMoveDelay)
				.setOnUpdate((float v) => _TextTotalCoin.text = string.Format("{0}", (startCoin + add * v).ToUnit()))
				.setOnComplete(() => _TextTotalCoin.text = string.Format("{0}", _TotalCoin.ToUnit()));
		}
	}
}
