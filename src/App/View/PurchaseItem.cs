using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Purchasing;
using UniRx;
using LansaNo.Ad;
using LansaNo.Core;
using LansaNo.Core.UI;
using LansaNo.Utility;

namespace LansaNo.App.View
{
	public class PurchaseItem : MonoBehaviour
	{
		[SerializeField]
		DataGacha _DataGacha = null;
		[SerializeField]
		int _Index = 0;
		[SerializeField]
		GameObject _Icon = null;
		[SerializeField]
		Text _TextAmount = null;

		void Start()
		{
			var b = GetComponent<IAPButton>();
			b.onPurchaseComplete.AddListener(CompletePurchase);
			b.onPurchaseFailed.AddListener(FailedPurchase);
			gameObject.GetComponent<Button>().onClick.AddListener(() => ScreenLock(true));
			var info = _DataGacha.PurchaseList[_Index];
			switch(info.Type)
			{
				case PurchaseItemType.GachaTicket:
					break;
				case PurchaseItemType.EnhancementAll:
					_Icon.SetActive(false);
					var delta = _TextAmount.gameObject.GetRectTransform().sizeDelta;
					delta.x += 100f;
					_TextAmount.gameObject.GetRectTransform().sizeDelta = delta;
					break;
			}
			StartCoroutine(WaitInitialize());
			_TextAmount.ObserveEveryValueChanged(a => a.text)
				.Subscribe(Text => {
					// 割引前の値段が入っているので除去
					int i = _TextAmount.text.LastIndexOf("(");
					if (i >= 0) {
						_TextAmount.text = _TextAmount.text.Remove(i);
					}
					// 全角スペース除去
					if (info.Type == PurchaseItemType.GachaTicket) {
						_TextAmount.text = _TextAmount.text.Replace(" ", string.Empty);
					}
				});
		}

		IEnumerator WaitInitialize()
		{
			var btn = gameObject.GetButton();
			var canvas = GetComponent<CanvasGroup>();
			btn.interactable = false;
			canvas.alpha = 0.5f;
			while(string.IsNullOrEmpty(_TextAmount.text))
			{
				yield return null;
			}
			btn.interactable = true;
			canvas.alpha = 1f;
		}

		void CompletePurchase(Product product)
		{
			var info = _DataGacha.PurchaseList[_Index];
			string name = string.Empty;
			TenjinManager.OnProcessPurchase(product);
			switch (info.Type)
			{
				case PurchaseItemType.GachaTicket:
					UIManager.Instance.AddGachaTicket(info.Num);
					UIManager.Instance.SendEvent(UIEvent.ShowGacha);
					name = TextData.Get("Text_Purchase_Popup_GachaTicket");
					name = name.Replace("{ticketname}", TextData.Get("Text_Gacha_Ticket"));
					name = name.Replace("{num}", info.Num.ToString());
					name = name.Replace("{unit}", TextData.Get("Text_Gacha_Ticket_Unit"));
					break;
				case PurchaseItemType.EnhancementAll:
					name = TextData.Get("Text_Purchase_Popup_EnhancementAll");
					SetWeaponLvMax();
					break;
			}
			SaveManager.Instance.Save();
			ScreenLock(false);
			UIManager.Instance.Show("CommonPopup", new PopupParam()
			{
				ArgmentObject = new CommonPopup.PopupParam()
				{
					Type = CommonPopup.PopupType.Single,
					Text = name
				}
			});
			// AppsFlyerによるイベントログ送信
			string eventName = "af_purchase";
			Dictionary<string, string> eventValues = new Dictionary<string, string>();
			eventValues.Add("af_content_id", product.definition.id);
			eventValues.Add("af_currency", product.metadata.isoCurrencyCode);
			eventValues.Add("af_revenue", product.metadata.localizedPrice.ToString());
			eventValues.Add("af_quantity", "1");
			AppsFlyer.trackRichEvent(eventName, eventValues);

			// analyticsでの累計決済数把握もかねて送信する。
			Analytics.SendEvent("Purchase", "id_" + product.definition.id.Substring(product.definition.id.LastIndexOf(".") + 1), 1);
		}

		public void FailedPurchase(Product product, PurchaseFailureReason reason)
		{
			string name = TextData.Get("Text_Purchase_Popup_Failed");
			name = name.Replace("{code}", ((int)reason).ToString());
			UIManager.Instance.Show("CommonPopup", new PopupParam()
			{
				ArgmentObject = new CommonPopup.PopupParam()
				{
					Type = CommonPopup.PopupType.Single,
					Text = name
				}
			});
			ScreenLock(false);
		}

		void SetWeaponLvMax()
		{
			var save = SaveManager.Instance;
			var game = Singleton<GameController>.Instance;
			var list = save.Game.WeaponList;
			ulong lv = list.Max(x => x.Lv);
			list.ForEach(x => x.Lv = lv);
			game.ApplyWeaponList();
			save.Game.EquipWeaponNo.ForEach(x =>
			{
				game.ApplyEquip(save.Game.EquipWeaponNo.IndexOf(x), x);
			});
		}

		// 画面をロックか解除する
		void ScreenLock(bool isLock)
		{
			#if !UNITY_EDITOR
			EventSystemController.IsEnable = !isLock;
			if (isLock) {
				Handheld.SetActivityIndicatorStyle (AndroidActivityIndicatorStyle.Large);
				Handheld.StartActivityIndicator ();
			} else {
				Handheld.StopActivityIndicator ();
			}
			#endif
		}
	}
}
