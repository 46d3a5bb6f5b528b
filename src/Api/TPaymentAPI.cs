/*
 * Reports a completed store purchase to the payment endpoint and applies the server's answer to
 * the local user state. SendPayment starts a coroutine that builds the form and waits up to
 * TIME_OUT_SEC of game time. It then parses the reply into PaymentData, updates the voucher total
 * on TDramaManager and the user held by Me, and returns the first payment status.
 */
using UnityEngine;
using System.Collections;
using LitJson;

namespace Api
{
	public class TPaymentAPI : MonoBehaviour
	{
		public delegate void CallBackSendPayment( bool isSuccess, PaymentStatus paymentStatus );

		public const float TIME_OUT_SEC = 10f;

		public TPaymentAPI()
		{
		}

		public void SendPayment( string productId, string productIdentity, string orderId, string signature, string receipt, string json_data, CallBackSendPayment callback )
		{
			StartCoroutine(
				SendPaymentProgress(productId,productIdentity,orderId, signature, receipt,json_data, false, callback )
			);
		}

		private IEnumerator SendPaymentProgress( string productId, string productIdentity, string orderId, string signature, string receipt, string json_data, bool is_restore, CallBackSendPayment callback )
		{
			WWWForm form = new WWWForm ();
			form.AddField ("product_id",productId);
			form.AddField ("uuid",Me.instance.getUuId ());
			// Blank optional arguments are left out of the form; product_id and uuid are always
			// sent.
			if( productIdentity != string.Empty ) { form.AddField ( "product_identity" , productIdentity ); }
			if( orderId != string.Empty )		{ form.AddField ( "order_id" , orderId ); }
			if( signature != string.Empty )		{ form.AddField ( "signature" , signature ); }
			if( receipt != string.Empty )		{ form.AddField ( "receipt" , receipt ); }
			if( json_data != string.Empty )		{ form.AddField ( "json_data" , json_data ); }


			WWW www = new WWW ("https://app-server.example/api/1.0/t_payment.php",form);
			bool isTimeOut = false;
			float requestTime = Time.time;

			//after time out , discard 
			while ( !www.isDone )
			{
				// Time.time is scaled game time read once per frame; after 10 seconds without
				// completion the callback receives false and the loop ends.
				if( Time.time - requestTime < TIME_OUT_SEC)
				{
					yield return null;
				}
				else
				{
					isTimeOut = true;
					callback( false, null );
					break;
				}
			}
			yield return www;


			// A timed-out request has already reported failure, so this guard keeps the callback
			// from firing a second time.
			if ( isTimeOut == false )
			{
				if ( www.error == null ) {

					Debug.Log ( "購入処理反映:" + www.text );
					PaymentData paymentData = JsonMapper.ToObject<PaymentData>( www.text );

					Debug.Log("paymentData.t_user[0].user_id:" + paymentData.t_user[0].user_id);
					Debug.Log("paymentData.payment_status[0].propaty_code:" + paymentData.payment_status[0].propaty_code);

					TDramaManager.instance.sum_voucher = paymentData.sum_voucher;

					Me.instance.setByJson(paymentData.t_user [0]);

					callback( true, paymentData.payment_status[0]);
				}
				else
				{
					Debug.LogError("RequestProductsProgress: "+ www.ToString() + " URL: " + www.url );
					callback( false, null);
				}
			}
		}
	}
}
