/*
 * Purchase screen with two info buttons, each opening a message popup with its own title and
 * comment text plus the decide sound. Opening the screen raises the event system's drag threshold,
 * and closing it sets the threshold to -1.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using LansaNo.App.Tutorial;
using LansaNo.Core;
using LansaNo.Core.UI;
using LansaNo.Utility;

namespace LansaNo.App.View
{
	public class Purchase : UIBase
	{
		protected override string HeaderTextId { get { return "Text_Purchase"; } }

		[SerializeField]
		Button _ButtonIntroduction = null;
		[SerializeField]
		Button _ButtonNboSCTL = null;

		void Start()
		{
			_ButtonIntroduction
				.OnClickAsObservable()
				.ThrottleFirst(TimeSpan.FromSeconds(0.1f))
				.Subscribe(_ =>
				{
					UIManager.Instance.Show("MessagePopup", new PopupParam()
					{
						ArgmentObject = new MessagePopup.PopupParam()
						{
							Title = TextData.Get("Text_Gacha_Introduction_Title"),
							Comment = TextData.Get("Text_Gacha_Introduction_Comment"),
						}
					});
					PlaySeDecide();
				});
			_ButtonNboSCTL
				.OnClickAsObservable()
				.ThrottleFirst(TimeSpan.FromSeconds(0.1f))
				.Subscribe(_ =>
				{
					UIManager.Instance.Show("MessagePopup", new PopupParam()
					{
						ArgmentObject = new MessagePopup.PopupParam()
						{
							Title = TextData.Get("Text_Gacha_NboSCTL_Title"),
							Comment = TextData.Get("Text_Gacha_NboSCTL_Comment"),
						}
					});
					PlaySeDecide();
				});
		}

		public override void OnOpen()
		{
			base.OnOpen();
			PlaySeDecide();
			// This call and the one in OnClose are a pair; changing one without the other leaves
			// the threshold altered after the screen closes.
			EventSystemController.SetDragThreshold(50);
		}

		public override void OnClose()
		{
			base.OnClose();
			EventSystemController.SetDragThreshold(-1);
		}
	}
}
