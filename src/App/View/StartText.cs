/*
 * Runs the tap-to-start display. On WaitTap it shows the group and starts the animator, then waits
 * for a mouse press once the title is over. That press sends Play status, triggers IsEnd, and
 * hides the group when the animator reaches its Play state. The label text is split into two
 * halves at its first space.
 */
using System;
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using UnityEngine.UI;
using LansaNo.Core;
using LansaNo.Core.UI;
using LansaNo.Utility;
using UnityEngine.Purchasing;

namespace LansaNo.App.View
{
	public class StartText : ActionBase
	{
		[SerializeField]
		private string _VariableName = string.Empty;
		[SerializeField]
		private Text _TextLeft = null;
		[SerializeField]
		private Text _TextRight = null;
		
		private void Start()
		{
			var anim = GetComponent<Animator>();
			var cg = GetComponent<CanvasGroup>();
			var game = GameController.Instance;
			// 開始演出（開始）
			game.StreamEvent.Where(x => x == GameEvent.WaitTap)
				.Subscribe(_ =>
					{
						cg.alpha = 1f;
						anim.enabled = true;
						// sub first holds the Update watcher and is then reused for the LateUpdate
						// watcher; each one disposes itself, so one tap is handled and hiding
						// happens once.
						IDisposable sub = null;
						sub = gameObject.UpdateAsObservable()
							.Where(__ => game.IsTitleOver && Input.GetMouseButtonDown(0))
							.Subscribe(__ =>
								{
									sub.Dispose();
									game.SendStatus(GameStatus.Play);
									anim.SetTrigger("IsEnd");
									sub = gameObject.LateUpdateAsObservable()
										.Select(___ => anim.GetCurrentAnimatorStateInfo(0))
										.Where(info => info.IsName("Play"))
										.Subscribe(___ =>
											{
												cg.alpha = 0f;
												sub.Dispose();
												anim.enabled = false;
											});
								});
					});
			
			// Hidden until WaitTap arrives.
			cg.alpha = 0f;
			var str = TextData.Get(_VariableName);
			// The left text gets everything before the first space and the right text everything
			// after it; for example "TAP TO START" gives "TAP" and "TO START".
			_TextLeft.text = str.Substring(0, str.IndexOf(" "));
			_TextRight.text = str.Substring(str.IndexOf(" ") + 1);
		}
	}
}
