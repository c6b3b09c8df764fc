// Stand-in for the Tenjin attribution SDK (Tenjin.getInstance / BaseTenjin; native SDK not available here): logs the calls.
using UnityEngine;

public class BaseTenjin
{
	public void Transaction(string productId, string currencyCode, int quantity, double unitPrice, string transactionId, string receipt, string signature)
	{
		Debug.Log("[Tenjin] transaction " + productId + " " + quantity + " x " + unitPrice + " " + currencyCode + " " + transactionId);
	}
}

public static class Tenjin
{
	static readonly BaseTenjin _Instance = new BaseTenjin();

	public static BaseTenjin getInstance(string apiKey) => _Instance;
}
