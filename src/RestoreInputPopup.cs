/*
 * Checks the entered user ID and password, then asks TReverAPI for the matching user. When a user
 * is found, it stores the result in TDramaManager.RevertUser and opens RestoreInputCheckPopup for
 * confirmation.
 */
using UnityEngine;
using UnityEngine.UI;
using Api;

public class RestoreInputPopup : MonoBehaviour {

	public Text UserId;
	public Text Passwd;
	private TReverAPI ReverAPI;

	public GameObject RestoreInputCheckPopup;

	public void CloseRestoreInputCheckPopup()
	{
		PopupManager.instance.CloseLerpAlphaScale (RestoreInputCheckPopup, () => {
			RestoreInputCheckPopup.SetActive (false);
		});
	}

	public void TappedRestore()
	{
		// Checks run in order and stop at the first failure: empty fields, then a non-numeric ID,
		// then a non-alphanumeric password.
		if (UserId.text.Equals (string.Empty) || Passwd.text.Equals (string.Empty)) {
			PopupManager.instance.ShowAlert ("入力確認", "未入力の項目があります。", "OK", (isSuccess) => {
			});
			return;
		}

		if (!Validate.IsNumeric (UserId.text)) {
			PopupManager.instance.ShowAlert ("入力確認", "ユーザーIDは\n半角数字で入力してください。", "OK", (isSuccess) => {
			});
			return;
		}

		if (!Validate.IsAlphabetNumeric (Passwd.text)) {
			PopupManager.instance.ShowAlert ("入力確認", "パスワードは\n半角英数字で入力してください。", "OK", (isSuccess) => {
			});
			return;
		}

		ReverAPI.Request (UserId.text,Passwd.text ,(isSuccess, users) => {
			if (isSuccess) {
				// Only a first result of "1" counts as a found user; when isSuccess is false,
				// nothing is shown here.
				if(users[0].result.Equals ("1")){
					TDramaManager.instance.RevertUser = users;
					RestoreInputCheckPopup.GetComponent<RestoreInputCheckPopup>().SetData(UserId.text,Passwd.text);
					PopupManager.instance.OpenLerpAlphaScale(RestoreInputCheckPopup,()=>{});
				}else{
					PopupManager.instance.ShowAlert("引継ぎ失敗","ユーザーが存在しません\n引き継ぎコード、パスワードをもう一度\nご確認ください", "OK", (c) => {
					});
				}
			}
		});
	}

	// Use this for initialization
	void Start () {
		ReverAPI = gameObject.AddComponent<TReverAPI>();
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
