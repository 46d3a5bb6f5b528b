using System;
using UnityEngine;
using System.Text;
using System.Collections.Generic;
using LitJson;



/// <summary>
/// The Util Class
/// </summary>
public class AppUtil : MonoBehaviour
{
	public static Dictionary<string, Sprite> ImageDataPool;

	/// <summary>
	/// Loads the level.
	/// </summary>
	/// <param name="SceneName">シーン名</param>
	public static void LoadLevel (string SceneName)
	{
		Application.LoadLevel (SceneName);
	}
	
	
	public static void Log (object message)
	{
		if (!AppConfig.isDebug) {
			
			return;
			
		}
	
		Debug.Log (message);
	}

	/// <summary>
	/// Only NotReachable counts as offline; carrier data and LAN both return true.
	/// </summary>
	public static bool InternetReachability ()
	{
		bool connection = true;

		switch (Application.internetReachability) {
		case NetworkReachability.NotReachable:
			connection = false;
			break;
		case NetworkReachability.ReachableViaCarrierDataNetwork:
			break;
		case NetworkReachability.ReachableViaLocalAreaNetwork:
			break;
		}

		return connection;
	}

	/// <summary>
	/// Sets the paid item.
	/// </summary>
	/// <param name="identityProduct">Identity product.</param>
	public static void SetPaidItem (string identityProduct)
	{
		// Purchases are kept as a JSON string list in PlayerPrefs under one key. Duplicates are
		// skipped, so adding twice saves once.
		List<string> list = LoadListValueWithKey<string> ("KEY_PURCHASED_LIST");

		if (!list.Contains (identityProduct)) {
			list.Add (identityProduct);
			SaveListValueWithKey ("KEY_PURCHASED_LIST", list);
		}
	}

	/// <summary>
	/// Itemss the paid check.
	/// </summary>
	/// <returns>The paid check.</returns>
	/// <param name="identityProduct">Identity product.</param>
	public static bool ItemPaidCheck (string identityProduct)
	{
		// Reads and parses the whole list on every call; an absent key means nothing is purchased.
		List<string> list = LoadListValueWithKey<string> ("KEY_PURCHASED_LIST");

		return list.Contains (identityProduct);
	}

	/// <summary>
	/// Loads the list value with key.
	/// </summary>
	/// <returns>The list value with key.</returns>
	/// <param name="key">Key.</param>
	public static List<T> LoadListValueWithKey<T> (string key)
	{
		List<T> list = new List<T> ();
		
		if (PlayerPrefs.HasKey (key)) {
			
			string str = PlayerPrefs.GetString (key);
			
			// A missing key gives an empty list. A stored string that cannot be parsed makes
			// LitJson throw here.
			list = Deserialize<List<T>> (str);
			
		}
		
		return list;
	}

	/// <summary>
	/// Saves the list value with key.
	/// </summary>
	/// <param name="key">Key.</param>
	/// <param name="value">Value.</param>
	static void SaveListValueWithKey (string key, List<string> value)
	{
		string strValue = Serialize (value);
		
		PlayerPrefs.SetString (key, strValue);
		
		// Saving at once keeps a recorded purchase if the app is killed.
		PlayerPrefs.Save ();
	}

	public static string Serialize (List<string> obj)
	{
		
		return JsonMapper.ToJson (obj);
	
	}

	public static T Deserialize<T> (string str)
	{
		
		return JsonMapper.ToObject<T> (str);
		
	}
	
}
