/*
 * Lets the player set the password used to transfer their data. The password is checked locally
 * before being sent with the user's uuid and ID through TUserAPI.
 */
using UnityEngine;
using UnityEngine.UI;
using Api;

public class RestorePopup : MonoBehaviour {

	public Text UserId;
	public Text Passwd;
	public InputField RestoreUserPasswd;
	private TUserAPI UserAPI;

	/**
	 * 保存ボタン
	 */
	public void TappedSave()
	{
	
		//値が未入力ならアラート
		if (Passwd.text.Equals (string.Empty)) {
			PopupManager.instance.ShowAlert ("入力確認", "未入力の項目があります。", "OK", (isSuccess) => {
			});
			return;
		}

		if (!Validate.IsAlphabetNumeric (Passwd.text)) {
			PopupManager.instance.ShowAlert ("入力確認", "パスワードは\n半角英数字で入力してください。", "OK", (isSuccess) => {
			});
			return;
		}

		Debug.Log ("Passwd.text.Length :: " + Passwd.text.Length);
		// Accepts 8 to 12 characters: lengths 7 and 13 are rejected, while 8 and 12 pass.
		if (Passwd.text.Length > 12 || Passwd.text.Length < 8) {
			PopupManager.instance.ShowAlert ("入力確認", "パスワードは半角英数字、8文字以上12文字以内でお願いします。", "OK", (isSuccess) => {
			});
			return;
		}

		UserAPI.UserUpdatePasswd (Me.instance.getUuId(), Me.instance.getUserId (), Passwd.text, (isSuucess) => {
			if(isSuucess){
				PopupManager.instance.ShowAlert("入力確認", "パスワードの設定が完了しました。", "OK", (isSuccess) => {
				});
			}
		});

	}

	void OnEnable()
	{
		Debug.Log ("Restore Popup :: OnEnable");
		// Each time the popup opens it shows the stored user ID and prefills the stored password.
		UserId.text = Me.instance.getUserId ();
		RestoreUserPasswd.text = Me.instance.getPasswd ();
	}

	// Use this for initialization
	void Start () {
		// UserAPI is created here, so TappedSave relies on Start having run.
		UserAPI = gameObject.AddComponent<TUserAPI>();
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
