/*
 * Posts the device uuid to the drama endpoint on a coroutine. It passes the reply, parsed as an
 * array of TDrama records with their nested situations, to the callback; a failed request yields
 * false and null.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LitJson;
using Api;

namespace Api{

	public class TDramaAPI : MonoBehaviour {

		private string url;



		public delegate void CallBackObject(bool isSuccess ,TDrama[] episode );

		public TDramaAPI()
		{
		}

		public void RequestAll( CallBackObject callback)
		{
			WWWForm form = new WWWForm ();
			form.AddField ("uuid",Me.instance.getUuId ());
			url = "https://app-server.example/api/1.0/t_drama.php" ;
			StartCoroutine(RequestProgres(form,callback));
		}

		private IEnumerator RequestProgres( WWWForm form , CallBackObject callback )
		{
			// Reads the url field that RequestAll assigns just before starting this coroutine.
			WWW www = new WWW ( url ,form);
			yield return www;

			if (www.error == null) {
			
				Debug.Log ( www.text );

				TDrama[] drama = JsonMapper.ToObject<TDrama[]>( www.text );
				callback( true ,drama);

			} else {
				Debug.Log( "ERROR :: " + www.ToString() + " URL: " + www.url );
				Debug.Log ("ERROR :: " + www.error);
				callback( false, null );
			
			}
		}

	}
}
