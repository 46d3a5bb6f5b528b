/*
 * Opens and closes the title screen's popups through the alpha-and-scale animation of
 * PopupManager.instance. Each Close method deactivates its popup only in the completion callback,
 * so the object stays active while the closing animation plays. The Open methods pass empty
 * callbacks and never activate the popup themselves. The six popup objects are assigned in the
 * scene.
 */
using UnityEngine;
using UnityEngine.UI;

public class TopScenePopup : MonoBehaviour
{

	public GameObject RestoreSelectPopup;
	public GameObject RestorePopup;
	public GameObject FreeFinishPopup;
	public GameObject FinishPopup;
	public GameObject RestoreInputPopup;
	public GameObject RestoreFinishPopup;

	/*
	 * 引き継ぎ完了ポップアップを閉じる
	 */
	public void CloseRestoreFinishPopup ()
	{
		// Deactivating inside the callback rather than before the call keeps the popup rendered
		// until the fade and scale finish.
		PopupManager.instance.CloseLerpAlphaScale (RestoreFinishPopup, () => {
			RestoreFinishPopup.SetActive (false);
		});
	}

	
	// Update is called once per frame
	void Update ()
	{
	
	}

	

	
	/*
	 * 引き継ぎ入力ポップアップを表示する
	 */
	public void ViewRestoreInputPopup ()
	{
		// Nothing runs after the opening animation; this method does not call SetActive(true).
		PopupManager.instance.OpenLerpAlphaScale (RestoreInputPopup, () => {
			
		});
	}
	
	/*
	 * 引き継ぎ入力ポップアップを非表示する
	 */
	public void CloseRestoreInputPopup ()
	{
		PopupManager.instance.CloseLerpAlphaScale (RestoreInputPopup, () => {
			RestoreInputPopup.SetActive (false);
		});
	}

	/*
	 * 無料コンテンツ終了ポップアップを表示する
	 */
	public void ViewFinishPopup ()
	{
		PopupManager.instance.OpenLerpAlphaScale (FinishPopup, () => {
			
		});
	}
	
	/*
	 * 無料コンテンツ終了ポップアップを非表示する
	 */
	public void CloseFinishPopup ()
	{
		PopupManager.instance.CloseLerpAlphaScale (FinishPopup, () => {
			FinishPopup.SetActive (false);
		});
	}

	/*
	 * 全員終了おめでとうございますポップアップを表示する
	 */
	public void ViewFreeFinishPopup ()
	{
		PopupManager.instance.OpenLerpAlphaScale (FreeFinishPopup, () => {
			
		});
	}
	
	/*
	 * 全員終了おめでとうございますポップアップを非表示する
	 */
	public void CloseFreeFinishPopup ()
	{
		PopupManager.instance.CloseLerpAlphaScale (FreeFinishPopup, () => {
			FreeFinishPopup.SetActive (false);
		});
	}
	
	/*
	 * 全員終了おめでとうございますポップアップを非表示する
	*/
	public void CloseFreeFinishPopup2StoryList ()
	{
		// Behaves exactly like CloseFreeFinishPopup: it only closes the popup.
		PopupManager.instance.CloseLerpAlphaScale (FreeFinishPopup, () => {
			FreeFinishPopup.SetActive (false);
		});
	}
	
	
	/*
	 * 引継ぎ選択ポップアップを表示する
	 */
	public void ViewRestoreSelectPopup ()
	{
		PopupManager.instance.OpenLerpAlphaScale (RestoreSelectPopup, () => {
			
		});
	}
	
	/*
	 * 引継ぎ選択ポップアップを非表示する
	 */
	public void CloseRestoreSelectPopup ()
	{
		PopupManager.instance.CloseLerpAlphaScale (RestoreSelectPopup, () => {
			RestoreSelectPopup.SetActive (false);
		});
	}

	/*
	 * 引継ぎパスワード表示ポップアップを表示する
	 */
	public void ViewRestorePopup ()
	{
		PopupManager.instance.OpenLerpAlphaScale (RestorePopup, () => {
			
		});
	}
	
	/*
	 * 引継ぎパスワード表示ポップアップを非表示する
	 */
	public void CloseRestorePopup ()
	{
		PopupManager.instance.CloseLerpAlphaScale (RestorePopup, () => {
			RestorePopup.SetActive (false);
		});
	}

	// Use this for initialization
	void Start ()
	{
	
	}
}
