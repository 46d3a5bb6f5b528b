/*
 * Posts the device uuid to the banner endpoint on a coroutine. It then hands the parsed TBanner
 * array to the caller's callback, or false with null when the request fails.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LitJson;
using Api;

namespace Api
{
	public class TBannerAPI : MonoBehaviour
	{
		private string url;

		public delegate void CallBackObject( bool isSuccess ,TBanner[] banners );

		public TBannerAPI()
		{
		}

		public void RequestAll( CallBackObject callback)
		{
			WWWForm form = new WWWForm ();
			form.AddField ("uuid",Me.instance.getUuId ());
			url = "https://app-server.example/api/1.0/t_banner.php" ;
			StartCoroutine(RequestProgres(form,callback));
		}

		private IEnumerator RequestProgres( WWWForm form , CallBackObject callback )
		{
			WWW www = new WWW ( url ,form);
			yield return www;

			if (www.error == null) {

				Debug.Log ( www.text );

				// Parsing the reply as a JSON array yields one TBanner per element, matched to
				// fields by name.
				TBanner[] banners = JsonMapper.ToObject<TBanner[]> ( www.text );
				callback( true ,banners);

			} else {
				Debug.Log( "ERROR :: " + www.ToString() + " URL: " + www.url );
				Debug.Log ("ERROR :: " + www.error);
				callback( false, null );

			}
		}
	}
}
