/*
 * Posts the device uuid to the product endpoint on a coroutine. It returns the reply parsed as
 * TProduct records through the callback, or false and null if the request reports an error.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LitJson;
using Api;


namespace Api
{
	public class TProductAPI : MonoBehaviour {

		private string url;



		public delegate void CallBackObject(bool isSuccess ,TProduct[] episode );

		public TProductAPI()
		{
		}

		public void RequestAll( CallBackObject callback)
		{
			WWWForm form = new WWWForm ();
			form.AddField ("uuid",Me.instance.getUuId ());
			url = "https://app-server.example/api/1.0/t_product.php" ;
			StartCoroutine(RequestProgres(form,callback));
		}

		private IEnumerator RequestProgres( WWWForm form , CallBackObject callback )
		{
			WWW www = new WWW ( url ,form);
			yield return www;

			if (www.error == null) {

				// Each array element in the reply becomes one TProduct, with fields matched by
				// name.
				TProduct[] product = JsonMapper.ToObject<TProduct[]>( www.text );
				callback( true ,product);

			} else {
				Debug.Log( "ERROR :: " + www.ToString() + " URL: " + www.url );
				Debug.Log ("ERROR :: " + www.error);
				callback( false, null );

			}
		}
	}
}
