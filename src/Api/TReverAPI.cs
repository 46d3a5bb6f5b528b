/*
 * Sends a user id and password together with the device uuid to the revert endpoint on a
 * coroutine. It hands the reply, parsed as an array of TUser records, to the callback; on a
 * request error the callback gets false and null.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LitJson;
using Api;

namespace Api
{
	public class TReverAPI : MonoBehaviour
	{
		private string url;

		public delegate void CallBackObject( bool isSuccess ,TUser[] banners );

		public TReverAPI()
		{
		}

		public void Request(string userId , string Passwd ,CallBackObject callback)
		{
			WWWForm form = new WWWForm ();
			form.AddField ("uuid",Me.instance.getUuId ());
			form.AddField ("user_id",userId);
			form.AddField ("password",Passwd);
			// The is_ios flag is sent as the integer 0 on every call.
			form.AddField ("is_ios",0);
		
			url = "https://app-server.example/api/1.0/t_revert.php" ;
			StartCoroutine(RequestProgres(form,callback));
		}

		private IEnumerator RequestProgres( WWWForm form , CallBackObject callback)
		{
			WWW www = new WWW ( url , form );
			yield return www;


			if (www.error == null) {

				Debug.Log ( www.text );

				TUser[] banners = JsonMapper.ToObject<TUser[]> ( www.text );
				callback( true , banners );

			} else {
				Debug.Log( "ERROR :: " + www.ToString() + " URL: " + www.url );
				Debug.Log ("ERROR :: " + www.error);

				callback( false , null );
			}
		}
	}
}
