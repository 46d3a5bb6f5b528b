// Stand-in for the phone's in-app store, which the scripts reach through NativeReciver. It answers
// unpaid: a purchase fails and a restore completes with nothing restored, unless a test's own call
// sets what it answers.
using System;

public static class InAppStore
{
	static bool pays;
	static bool restoreFails;
	static string[] owned = new string[0];

	/// <summary>For tests only: whether purchases are paid, whether a restore fails, and what it restores.</summary>
	public static void SetAnswers(bool paid, bool failRestore, params string[] restored)
	{
		pays = paid;
		restoreFails = failRestore;
		owned = restored;
	}

	public delegate void PurchaseCallBack(bool isSuccess, string sku, string orderId, string signature, string receipt, string json_data);

	public static void Purchase(string sku, PurchaseCallBack callback)
	{
		if (!pays) {
			callback(false, sku, string.Empty, string.Empty, string.Empty, string.Empty);
			return;
		}
		string orderId = "order-" + Guid.NewGuid().ToString("N");
		callback(true, sku, orderId, string.Empty, string.Empty, "{\"productId\":\"" + sku + "\",\"orderId\":\"" + orderId + "\"}");
	}

	public static void Restore(Action<bool, string[]> callback)
	{
		callback(!restoreFails, restoreFails ? new string[0] : owned);
	}
}
