using System;
using UnityEngine;

/// <summary>
/// The device's user. The uuid is made once and kept in PlayerPrefs; the rest is what the server
/// returned last.
/// </summary>
public class Me : MonoBehaviour
{
	public static Me instance;

	string userId = string.Empty;
	string passwd = string.Empty;
	public string is_present_banner = string.Empty;

	void Awake ()
	{
		if (instance == null) {
			instance = this;
			DontDestroyOnLoad (gameObject);
		} else {
			Destroy (gameObject);
		}
	}

	public string getUuId ()
	{
		if (!PlayerPrefs.HasKey ("uuid")) {
			setUuId (Guid.NewGuid ().ToString ());
		}
		return PlayerPrefs.GetString ("uuid");
	}

	public void setUuId (string uuid)
	{
		PlayerPrefs.SetString ("uuid", uuid);
		PlayerPrefs.Save ();
	}

	public string getUserId ()
	{
		return userId;
	}

	public string getPasswd ()
	{
		return passwd;
	}

	public void setByJson (TUser user)
	{
		userId = user.user_id;
		passwd = string.IsNullOrEmpty (user.passwd) ? user.password : user.passwd;
		is_present_banner = user.is_present_banner;
	}
}
