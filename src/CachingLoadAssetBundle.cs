using UnityEngine;

/// <summary>
/// Loads a bundle from the asset server with no map of its own: the callers keep the loaded
/// bundles in TDramaManager.Assetes, unload them and load them again.
/// </summary>
public class CachingLoadAssetBundle : AssetBundleDownload
{
	public delegate void CallBack (bool isSuccess, AssetBundle bundle);

	public float progress {
		get { return getProgress (); }
	}

	public void LoadAssetBundle (string name, int version, CallBack callback)
	{
		GET (AppConfig.RES_ASSETE_BUNDLE + AssetBundleDirType (name), version, null, (status, www, jsondata) => {
			callback (status, status ? www.assetBundle : null);
		});
	}

	public void LoadAssetBundleSprite (string name, int version, CallBack callback)
	{
		LoadAssetBundle (name, version, callback);
	}
}
