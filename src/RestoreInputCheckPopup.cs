/*
 * Confirm step of a data transfer: shows the entered ID and password, and on confirmation adopts
 * the first looked-up user's uuid and returns to the Splash scene.
 */
using UnityEngine;
using UnityEngine.UI;

public class RestoreInputCheckPopup : MonoBehaviour {

	public Text UserId;
	public Text Passwd;

	public void TappedRevert()
	{
		Me.instance.setUuId (TDramaManager.instance.RevertUser[0].uuid);
		PopupManager.instance.ShowAlert("データ引き継ぎ完了","データ引き継ぎが完了しました。\nタイトル画面に戻ります。", "OK", (isSuccess) => {
			AppUtil.LoadLevel("Splash");
		});
	}

	public void SetData(string userId, string passwd)
	{
		UserId.text = userId;
		Passwd.text = passwd;
	}

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
