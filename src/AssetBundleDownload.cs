using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using System;

public class AssetBundleDownload : MonoBehaviour
{

	/// <summary>
	/// The callback receives the WWW itself, so it reads the error or the assetBundle from it.
	/// </summary>
	public delegate void OnComplete(bool status, WWW www);


	public delegate void OnCompleteAssete(bool status, AssetBundle bundle);


	public delegate void OnCompleteJson(bool status, WWW www, JsonData jsondata);


	public delegate void OnCompleteMultiple(List<WWW> wwwList);

	public delegate void OnCompleteWithObjectName(bool status, WWW www, string ObjectName);

	/// <summary>
	/// Pairs a bundle with the URL and version it came from; the bundle is filled in only after a
	/// download succeeds.
	/// </summary>
	private class AssetBundleRef
	{
		public AssetBundle assetBundle;
		public int version;
		public string url;
		public AssetBundleRef (string strUrlIn, int intVersionIn)
		{
			
			url = strUrlIn;
			
			version = intVersionIn;
			
		}
	}
	
	//Time Out Default Value
	static float TimeOut = 360;

	/// <summary>
	/// The download progress.
	/// </summary>
	static float progress;
	
	/// <summary>
	/// Keyed by URL plus version with no separator: x.android.unity3d at version 3 becomes
	/// x.android.unity3d3. Being static, entries outlive scene changes and any single instance.
	/// </summary>
	static Dictionary<string, AssetBundleDownload.AssetBundleRef> dictAssetBundleRefs;

	static AssetBundleDownload ()
	{
		dictAssetBundleRefs = new Dictionary<string, AssetBundleDownload.AssetBundleRef> ();
		progress = 0;
	}

	void Start ()
	{

	}
	
	/// <summary>
	/// Every download coroutine writes the same static field, so with two downloads running this
	/// returns whichever polled last.
	/// </summary>
	public float getProgress ()
	{
		
		return progress;
		
	}


	/// <summary>
	/// The URL is fileName plus the platform suffix, with no base prepended, so fileName must
	/// already be a full address. A cache hit returns the bundle directly and never calls callBack.
	/// A miss returns null and the result arrives later through callBack.
	/// </summary>
	public AssetBundle getAssetBundleWithObjectName (string fileName, int version, string ObjectName, OnCompleteWithObjectName callBack)
	{
		string url = fileName + this.AssetBundleFileType;
		
		string key = url + version.ToString ();

		AssetBundleDownload.AssetBundleRef bundleRef;

		bool success = dictAssetBundleRefs.TryGetValue (key, out bundleRef);

		if (success) {
			return bundleRef.assetBundle;
		} else {
			StartCoroutine (downloadAssetBundleWithObjectName (url, version, ObjectName, callBack));

			return null;
		}
		
	}


	/// <summary>
	/// If another coroutine has already stored this key, the method exits after one frame without
	/// calling callBack, so a caller waiting on the callback gets nothing.
	/// </summary>
	public static IEnumerator downloadAssetBundleWithObjectName (string url, int version, string ObjectName, OnCompleteWithObjectName callBack)
	{
		
		string keyName = url + version.ToString ();
		
		if (dictAssetBundleRefs.ContainsKey (keyName)) {
			yield return null;
			yield break;
		}
		
		// The using block disposes the WWW once the callback returns, so callbacks must read what
		// they need from it during the call.
		using (WWW www = WWW.LoadFromCacheOrDownload (url, version)) {
			
			bool isTimeOut = false;
			
			float requestTime = Time.time;
			
			while (!www.isDone) {
				
				// Time.time is scaled game time, so with timeScale at 0 the 360-second limit never
				// elapses.
				if (Time.time - requestTime < TimeOut) {
					
					progress = www.progress;
					
					yield return null;
					
				} else {
					
					isTimeOut = true;
					
					break;
					
				}
			}
			
			if (isTimeOut) {
				
				// The popup needs a PopupManager in the loaded scene.
				FindObjectOfType<PopupManager> ().ShowNetWorkErrDialog ();
				
				callBack (false, www, ObjectName);
				
				yield break;
				
			}
			
			if (www.error != null) {
				
				callBack (false, www, ObjectName);
				
				yield break;
				
			}
			
			// Only downloads without an error reach the dictionary; failed ones can be retried.
			AssetBundleRef abRef = new AssetBundleRef (url, version);
			
			abRef.assetBundle = www.assetBundle;
			
			dictAssetBundleRefs [keyName] = abRef;
			
			callBack (true, www, ObjectName);
			
		}
	}
	
	/// <summary>
	/// The URL is RES_ASSETE_BUNDLE plus "Android/" plus fileName, with no file suffix. Unlike the
	/// OnComplete overload, a cache hit still reports through callBack, synchronously before this
	/// method returns.
	/// </summary>
	public void getAssetBundle (string fileName, int version, OnCompleteAssete callBack)
	{
		string url = AppConfig.RES_ASSETE_BUNDLE + this.AssetBundleDirType(fileName);
		
		string key = url + version.ToString ();

		Debug.Log ("getAssetBundle :: " + url);

		AssetBundleDownload.AssetBundleRef bundleRef;
		
		bool success = dictAssetBundleRefs.TryGetValue (key, out bundleRef);

		if (success) {

			Debug.Log ("getAssetBundle Aledy :: " + key);

			callBack (true, bundleRef.assetBundle);
			
		} else {
			StartCoroutine (downloadAssetBundle (url, version, callBack));
		}
	}
	
	
	/// <summary>
	/// On timeout the callback gets a null bundle; as in the other download coroutines, a key
	/// already present ends the coroutine without calling back.
	/// </summary>
	public static IEnumerator downloadAssetBundle (string url, int version, OnCompleteAssete callBack)
	{
		
		string keyName = url + version.ToString ();
		
		if (dictAssetBundleRefs.ContainsKey (keyName)) {
			yield return null;
			yield break;
		}
		
		using (WWW www = WWW.LoadFromCacheOrDownload (url, version)) {
			
			bool isTimeOut = false;
			
			float requestTime = Time.time;
			
			while (!www.isDone) {
				
				if (Time.time - requestTime < TimeOut) {
					
					progress = www.progress;
					
					yield return null;
					
				} else {
					
					isTimeOut = true;
					
					break;
					
				}
			}
			
			if (isTimeOut) {
				
				FindObjectOfType<PopupManager> ().ShowNetWorkErrDialog ();
				
				callBack (false, null);
				
				yield break;
			}
			
			if (www.error != null) {

				callBack (false, www.assetBundle);
				
				yield break;
				
			}
			
			AssetBundleRef abRef = new AssetBundleRef (url, version);
			
			abRef.assetBundle = www.assetBundle;
			
			dictAssetBundleRefs [keyName] = abRef;
			
			callBack (true, www.assetBundle);
			
		}
	}

	/// <summary>
	/// A cache hit returns the bundle without calling callBack. A miss returns null and starts the
	/// download, whose result comes only through callBack.
	/// </summary>
	public AssetBundle getAssetBundle (string fileName, int version, OnComplete callBack)
	{


		string url = AppConfig.RES_ASSETE_BUNDLE + this.AssetBundleDirType(fileName);
		
		string key = url + version.ToString ();

		Debug.Log ("getAssetBundle :: " + url);

		AssetBundleDownload.AssetBundleRef bundleRef;
		
		bool success = dictAssetBundleRefs.TryGetValue (key, out bundleRef);

		if (success) {

			Debug.Log ("getAssetBundle Aledy :: " + key);

			return bundleRef.assetBundle;

		} 
			
		StartCoroutine (downloadAssetBundle (url, version, callBack));
		
		return null;
		
	}


	public static IEnumerator downloadAssetBundle (string url, int version, OnComplete callBack)
	{

		string keyName = url + version.ToString ();
		
		if (dictAssetBundleRefs.ContainsKey (keyName)) {
			yield return null;
			yield break;
		}
		
		using (WWW www = WWW.LoadFromCacheOrDownload (url, version)) {
			
			bool isTimeOut = false;
			
			float requestTime = Time.time;
			
			while (!www.isDone) {
				
				if (Time.time - requestTime < TimeOut) {
					
					progress = www.progress;
					
					yield return null;
					
				} else {
					
					isTimeOut = true;
					
					break;
					
				}
			}
			
			if (isTimeOut) {
				
				FindObjectOfType<PopupManager> ().ShowNetWorkErrDialog ();
				
				callBack (false, www);
				
				yield break;
				
			}
			
			if (www.error != null) {

                callBack(false, www);

                yield break;
				
			}
			
			AssetBundleRef abRef = new AssetBundleRef (url, version);
			
			abRef.assetBundle = www.assetBundle;
			
			dictAssetBundleRefs [keyName] = abRef;
			
			callBack (true, www);
			
		}
	}

	/// <summary>
	/// The key is built as fileName plus the suffix, like getAssetBundleWithObjectName and both GET
	/// overloads. Bundles stored under the RES_ASSETE_BUNDLE and Android form are therefore not
	/// matched. Passing false keeps objects already loaded from the bundle alive.
	/// </summary>
	public void UnloadAB(string fileName, int version)
	{

		string url = fileName + this.AssetBundleFileType;
		
		Unload (url, version, false);
	}
	
	/// <summary>
	/// Unload the specified url and version.
	/// </summary>
	/// <param name="url">URL.</param>
	/// <param name="version">Version.</param>
	/// <param name="allObjects">If set to <c>true</c> all objects.</param>
	private static void Unload (string url, int version, bool allObjects)
	{
		string keyName = url + version.ToString ();
		
		AssetBundleDownload.AssetBundleRef abRef;
		
		bool success = dictAssetBundleRefs.TryGetValue (keyName, out abRef);
		
		if (success) {
			
			abRef.assetBundle.Unload (allObjects);
			
			abRef.assetBundle = null;
			
			// With the entry gone, the next request for the same URL and version goes through
			// LoadFromCacheOrDownload again.
			dictAssetBundleRefs.Remove (keyName);
			
		}
		
	}

	/// <summary>
	/// A null callback is replaced by an empty delegate so the coroutine can call it without
	/// checks. jsondata is handed back unchanged for the caller's own context, and nothing is
	/// stored in the dictionary.
	/// </summary>
	public void GET (string fileName, int version, JsonData jsondata = null, OnCompleteJson callBack = null)
	{
		string url = fileName + this.AssetBundleFileType;

		if (callBack == null) {
			callBack = delegate {};
		}

		StartCoroutine (DownloadAndCache (url, version, jsondata, callBack));
	}
	
	IEnumerator DownloadAndCache (string url, int version, JsonData jsondata, OnCompleteJson callBack)
	{

		// LoadFromCacheOrDownload relies on Unity's cache, so the request waits until the cache
		// reports ready.
		while (!Caching.ready)
			yield return null;
				
		// This WWW is not disposed here, so it stays usable after the callback returns.
		WWW www = WWW.LoadFromCacheOrDownload (url, version);
		
		bool isTimeOut = false;
		
		float requestTime = Time.time;
		
		while (!www.isDone) {
			
			if (Time.time - requestTime < TimeOut) {
				
				progress = www.progress;
				
				yield return null;
				
			} else {
				
				isTimeOut = true;
				
				break;
				
			}
		}
		
		if (isTimeOut) {
			
			FindObjectOfType<PopupManager> ().ShowNetWorkErrDialog ();
			
			callBack (false, www, jsondata);
			
			yield break;
			
		}
		
		if (www.error == null) {
			
			callBack (true, www, jsondata);
			
		} else {
			
			callBack (false, www, jsondata);
			
		}
	}

	/// <summary>
	/// The suffix used by every fileName-based method, fixed to the Android build.
	/// </summary>
	public string AssetBundleFileType 
	{
		get {
			return ".android.unity3d";
		}
	}


	public void GET (string fileName, int version, OnComplete callBack)
	{

		string url = fileName + this.AssetBundleFileType;
		
		StartCoroutine (DownloadAndCache (url, version, callBack));
		
	}
	
	/// <summary>
	/// Unlike downloadAssetBundle, this does not skip a key that is already stored; it downloads
	/// again and overwrites the entry.
	/// </summary>
	IEnumerator DownloadAndCache (string url, int version, OnComplete callBack)
	{
		
		string keyName = url + version.ToString ();
		
		while (!Caching.ready)
			yield return null;
		
		
		WWW www = WWW.LoadFromCacheOrDownload (url, version);
		
		bool isTimeOut = false;
		
		float requestTime = Time.time;
		
		while (!www.isDone) {
			
			if (Time.time - requestTime < TimeOut) {
				
				progress = www.progress;
				
				yield return null;
				
			} else {
				
				isTimeOut = true;
				
				break;
				
			}
		}
		
		if (isTimeOut) {
			
			FindObjectOfType<PopupManager> ().ShowNetWorkErrDialog ();
			
			callBack (false, www);
			
			yield break;
			
		}
		
		if (www.error == null) {
			
			AssetBundleRef abRef = new AssetBundleRef (url, version);
			
			abRef.assetBundle = www.assetBundle;
			
			// A bundle already kept is replaced by the new download.
			dictAssetBundleRefs [keyName] = abRef;
			
			callBack (true, www);
			
		} else {
			
			callBack (false, www);
		}

	}

    public string AssetBundleDirType(string fileName)
    {
        return "Android/" +fileName;
    }
	
	public void GETMultiple (JsonData jsonData, OnCompleteMultiple callBack)
	{
		
		StartCoroutine (DownloadAndCacheMultiple (jsonData, callBack));
		
	}
	
	/// <summary>
	/// Each element of jsonData needs asset_bundle_file_name and version fields, and version must
	/// parse as an integer or int.Parse throws. Downloads run one after another, and failed ones
	/// are disposed and left out. With three entries where the second fails, the callback gets two
	/// WWWs, and list positions no longer match the input.
	/// </summary>
	IEnumerator DownloadAndCacheMultiple (JsonData jsonData, OnCompleteMultiple callBack)
	{
		
		List<WWW> wwwList = new List<WWW>();
		
		for (int i = 0; i < jsonData.Count; i++) {


			string url = jsonData [i] ["asset_bundle_file_name"] + this.AssetBundleFileType;
			
			int version = int.Parse ("" + jsonData [i] ["version"]);
			
			WWW www = WWW.LoadFromCacheOrDownload (url, version);
			
			while (!www.isDone) {
				
				progress = www.progress;
				
				yield return null;
				
			}
			
			if (www.error == null) {
				
				wwwList.Add (www);
				
			} else {
				
				www.Dispose ();
				
			}
		}
		
		
		callBack (wwwList);
		
	}

	/// <summary>
	/// Returns the last asset named Panel, cast to Sprite, or null if there is none or the match is
	/// not a Sprite. A null bundle throws inside the try and also yields null.
	/// </summary>
	public Sprite bundle2PanelSprite(AssetBundle bundle)
	{
		UnityEngine.Object[] assets = new UnityEngine.Object[0];
		try {
			 // A load failure is swallowed and leaves assets empty, so no sprite is found.
			 assets = bundle.LoadAllAssets ();
		}catch(Exception){
		
		}

		Sprite sprite = null;
		foreach (UnityEngine.Object o in assets)	{
			if (o.name.CompareTo ("Panel") == 0) {
				sprite = o as Sprite;
			}
		}
		return sprite;
	}

	/// <summary>
	/// Same search as bundle2PanelSprite with a caller-chosen name; when several assets share it,
	/// the last one wins.
	/// </summary>
	public Sprite bundle2SpriteByName(AssetBundle bundle, string SpriteName)
	{
		UnityEngine.Object[] assets = new UnityEngine.Object[0];
		try {
			assets = bundle.LoadAllAssets ();
		}catch(Exception){
			
		}
		
		Sprite sprite = null;
		foreach (UnityEngine.Object o in assets)	{
			if (o.name.CompareTo (SpriteName) == 0) {
				sprite = o as Sprite;
			}
		}
		return sprite;
	}

}
