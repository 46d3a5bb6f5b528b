/*
 * Ensures the shared sprite cache on AppUtil exists when the component wakes, creating an empty
 * dictionary only if none is there yet.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;


namespace Api
{
	public class ZipRequest : MonoBehaviour
	{
		public delegate void CallBack( bool isSuccess , string savedPath , string savedPathDir );
		float progress;

		// Use this for initialization
		void Awake ()
		{
			if ( AppUtil.ImageDataPool == null )
			{
				AppUtil.ImageDataPool = new Dictionary<string, Sprite> ();
			}

		}

		public void SaveZipFife ( string zipName, CallBack callback)
		{
		}




		public float getProgress()
		{
			return this.progress;
		}
	}
}
