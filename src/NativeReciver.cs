using UnityEngine;

/// <summary>
/// The bridge to the phone's store: the products from the server, purchases and restores. Kept
/// across scenes, since the products fetched at start-up are used in Top.
/// </summary>
public class NativeReciver : MonoBehaviour
{
	public delegate void CallBack (bool isSuccess, string SKU, string orderId, string signature, string receipt, string json_data);
	public delegate void CallBackRestore (bool isSuccess);

	public static NativeReciver instance;

	TProduct[] products = new TProduct[0];
	Api.TProductAPI tProductAPI;

	void Awake ()
	{
		if (instance == null) {
			instance = this;
			DontDestroyOnLoad (gameObject);
			tProductAPI = gameObject.AddComponent<Api.TProductAPI> ();
		} else {
			Destroy (gameObject);
		}
	}

	public void GetProduct ()
	{
		tProductAPI.RequestAll ((bool isSuccess, TProduct[] products_) => {
			if (isSuccess) {
				products = products_;
			}
		});
	}

	public TProduct GetProductById (string productId)
	{
		return System.Array.Find (products, p => p.product_id == productId);
	}

	public TProduct GetProductByIdentity (string identity)
	{
		return System.Array.Find (products, p => p.identity_product == identity);
	}

	public void PurchaseByProductId (string identity, CallBack callback)
	{
		InAppStore.Purchase (identity, (isSuccess, sku, orderId, signature, receipt, json_data) => {
			callback (isSuccess, sku, orderId, signature, receipt, json_data);
		});
	}

	/// <summary>
	/// Calls itemCallback once for each restored item, then callback.
	/// </summary>
	public void RequestRestore (CallBackRestore callback, CallBack itemCallback)
	{
		InAppStore.Restore ((isSuccess, skus) => {
			foreach (string sku in skus) {
				itemCallback (true, sku, string.Empty, string.Empty, string.Empty, string.Empty);
			}
			callback (isSuccess);
		});
	}
}
