/*
 * Caches thumbnail sprites in the shared AppUtil.ImageDataPool. Awake creates the pool if none
 * exists. On a hit, GetThumbnailImage calls back at once; otherwise it starts RequestProgress,
 * which downloads with WWW, builds a sprite from the whole texture, stores it under its path and
 * calls back. A failure is logged and called back with false and null, and nothing is stored, so a
 * later request tries again.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Api
{
	/// <summary>
	/// Downloads thumbnails from the image server and keeps each sprite in AppUtil.ImageDataPool by
	/// its path.
	/// </summary>
	public class ResRequest : MonoBehaviour
	{
		public delegate void CallBackSprite (bool isSuccess, Sprite sprite);

		void Awake ()
		{
			if (AppUtil.ImageDataPool == null) {
				AppUtil.ImageDataPool = new Dictionary<string, Sprite> ();
			}
		}

		public void GetThumbnailImage (string path, CallBackSprite callback)
		{
			if (AppUtil.ImageDataPool.ContainsKey (path)) {
				callback (true, AppUtil.ImageDataPool [path]);
			} else {
				StartCoroutine (RequestProgress (path, callback));
			}
		}

		private IEnumerator RequestProgress (string path, CallBackSprite callback)
		{
			WWW www = new WWW (AppConfig.API_RES_THUM_URL + path);
			yield return www;

			if (www.error == null) {
				Texture2D texture = www.texture;
				// The sprite covers the whole texture, with its pivot at the centre.
				Sprite sprite = Sprite.Create (texture, new Rect (0, 0, texture.width, texture.height), new Vector2 (0.5f, 0.5f));
				AppUtil.ImageDataPool [path] = sprite;
				callback (true, sprite);
			} else {
				Debug.Log ("ERROR :: " + www.error + " URL: " + www.url);
				callback (false, null);
			}
		}
	}
}
