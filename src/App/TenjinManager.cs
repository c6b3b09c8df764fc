/*
 * Reports each completed store purchase to Tenjin as a single-quantity transaction. It sends the
 * product id, currency code, localized price, transaction id and receipt.
 */
using UnityEngine.Purchasing;

namespace LansaNo.App
{
	/// <summary>
	/// Tenjin (広告効果測定) への課金通知
	/// </summary>
	public static class TenjinManager
	{
		const string ApiKey = "YOUR_TENJIN_API_KEY";

		/// <summary>課金完了を送る</summary>
		public static void OnProcessPurchase(Product product)
		{
			var meta = product.metadata;
			Tenjin.getInstance(ApiKey).Transaction(product.definition.id, meta.isoCurrencyCode, 1, (double)meta.localizedPrice, product.transactionID, product.receipt, null);
		}
	}
}
