/*
 * Loads the story lines of one situation. Request starts a coroutine that posts the device uuid
 * and the situation id to the story endpoint, then returns the reply parsed as TStory records, or
 * false and null when the request fails.
 */
using UnityEngine;
using System.Collections;
using LitJson;


namespace Api
{
	public class TStoryAPI : MonoBehaviour
	{
		public delegate void CallBack( bool isSuccess );
		public delegate void CallBackObjects( bool isSuccess, TStory[] storys );

		public TStoryAPI()
		{
		}

		public void Request( string situation_id, CallBackObjects callback)
		{
			StartCoroutine(RequestProgress(situation_id,callback));
		}

		private IEnumerator RequestProgress( string situation_id, CallBackObjects callback )
		{
			WWWForm form = new WWWForm ();
			form.AddField ("uuid",Me.instance.getUuId ());
			form.AddField ("situation_id",situation_id);

			Debug.Log("TStoryAPI: situation_id :: " + situation_id );

			WWW www = new WWW ( "https://app-server.example/api/1.0/t_story.php" ,form );
			yield return www;


			if (www.error == null) {

				Debug.Log( "TStoryAPI: " + www.url );
				Debug.Log( "TStoryAPI: " + www.text );

				// The array keeps the order of the JSON reply.
				TStory[] storys = JsonMapper.ToObject<TStory[]>( www.text );
				callback( true ,storys );

			} else {
				callback( false, null );
			}
		}
	}
}
