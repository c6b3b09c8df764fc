// Stand-in for Unity IAP (UnityEngine.Purchasing; no store here): a codeless IAPButton whose store answers unpaid (the purchase fails) unless a test asks for completion.
using System;
using System.Collections;
using UnityEngine.Events;
using UnityEngine.UI;

namespace UnityEngine.Purchasing
{
	public enum PurchaseFailureReason { PurchasingUnavailable }

	public class ProductDefinition
	{
		public string id { get; }
		public ProductDefinition(string id) { this.id = id; }
	}

	/// Prices are a placeholder: no store gives localized prices here.
	public class ProductMetadata
	{
		public string localizedPriceString => "¥120";
		public string isoCurrencyCode => "JPY";
		public decimal localizedPrice => 120m;
	}

	public class Product
	{
		public ProductDefinition definition { get; }
		public ProductMetadata metadata { get; } = new ProductMetadata();
		public string transactionID { get; private set; }
		public string receipt { get; private set; }
		public Product(string id) { definition = new ProductDefinition(id); }

		internal void Complete()
		{
			transactionID = Guid.NewGuid().ToString();
			receipt = "{\"Store\":\"fake\",\"TransactionID\":\"" + transactionID + "\",\"Payload\":\"\"}";
		}
	}

	public class IAPButton : MonoBehaviour
	{
		[Serializable] public class OnPurchaseCompletedEvent : UnityEvent<Product> { }
		[Serializable] public class OnPurchaseFailedEvent : UnityEvent<Product, PurchaseFailureReason> { }

		public string productId;
		public Text priceText;
		public OnPurchaseCompletedEvent onPurchaseComplete = new OnPurchaseCompletedEvent();
		public OnPurchaseFailedEvent onPurchaseFailed = new OnPurchaseFailedEvent();

		/// Not Unity's: set only by a test to let the store complete purchases (cleared by Host.Reset). Nothing in the game sets it.
		public static bool TestCompletePurchase;

		static IAPButton() { Host.Resetting += () => TestCompletePurchase = false; }

		void Start()
		{
			GetComponent<Button>().onClick.AddListener(PurchaseProduct);
			if (priceText != null)
				priceText.text = new Product(productId).metadata.localizedPriceString;
		}

		/// The button's click: the store answers on the next frame, as its dialog would.
		public void PurchaseProduct()
		{
			Debug.Log("[IAP] purchase " + productId);
			StartCoroutine(Answer(new Product(productId)));
		}

		IEnumerator Answer(Product product)
		{
			yield return null;
			if (TestCompletePurchase)
			{
				product.Complete();
				Debug.Log("[IAP] completed " + productId + " " + product.transactionID);
				onPurchaseComplete.Invoke(product);
			}
			else
			{
				Debug.Log("[IAP] failed " + productId + ": " + PurchaseFailureReason.PurchasingUnavailable);
				onPurchaseFailed.Invoke(product, PurchaseFailureReason.PurchasingUnavailable);
			}
		}
	}
}
