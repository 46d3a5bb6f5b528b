/*
 * Keeps one instance across scenes in the same way as Loading. OpenLerpAlphaScale activates a
 * popup and then fades and scales it in. CloseLerpAlphaScale fades it out but leaves it active, so
 * the callback has to deactivate it, as the tutorial close methods do. The alert appears with no
 * animation. Its callback is held in a single field, so a second ShowAlert before a tap replaces
 * the first callback.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

/// <summary>
/// Opens and closes popups with a fade and scale, and shows the alert, the network error dialog
/// and the tutorials. Kept across scenes.
/// </summary>
public class PopupManager : MonoBehaviour
{
	public static PopupManager instance;

	public delegate void PopupCallBack (bool isSuccess);
	public delegate void LerpCallBack ();

	public GameObject Alert;
	public Text AlertTitle;
	public Text AlertMessage;
	public Text AlertButton;
	public GameObject Tuto1Popup;
	public GameObject Tuto2Popup;

	PopupCallBack alertCallBack;

	const float LERP_SEC = 0.2f;

	void Awake ()
	{
		if (instance == null) {
			instance = this;
			DontDestroyOnLoad (gameObject);
		} else {
			Destroy (gameObject);
		}
	}

	public void OpenLerpAlphaScale (GameObject popup, LerpCallBack callback)
	{
		popup.SetActive (true);
		StartCoroutine (LerpAlphaScale (popup, 0f, 1f, callback));
	}

	public void CloseLerpAlphaScale (GameObject popup, LerpCallBack callback)
	{
		StartCoroutine (LerpAlphaScale (popup, 1f, 0f, callback));
	}

	IEnumerator LerpAlphaScale (GameObject popup, float from, float to, LerpCallBack callback)
	{
		CanvasGroup canvasGroup = popup.GetComponent<CanvasGroup> ();
		float start = Time.time;
		float rate = 0f;
		while (rate < 1f) {
			// rate is the elapsed time over 0.2 s, clamped to 1 by Lerp: at 0.1 s, rate is 0.5.
			// The loop ends on the frame where rate reaches 1, after the final values are applied.
			rate = Mathf.Lerp (0f, 1f, (Time.time - start) / LERP_SEC);
			float value = Mathf.Lerp (from, to, rate);
			canvasGroup.alpha = value;
			// The scale runs from 0.8 at value 0 up to 1 at value 1, so it is 0.9 halfway.
			popup.transform.localScale = new Vector3 (0.8f + 0.2f * value, 0.8f + 0.2f * value, 1f);
			yield return null;
		}
		// The callback is called without a null check, so callers must pass one; the tutorial
		// openers pass an empty lambda.
		callback ();
	}

	public void ShowAlert (string title, string message, string button, PopupCallBack callback)
	{
		AlertTitle.text = title;
		AlertMessage.text = message;
		AlertButton.text = button;
		alertCallBack = callback;
		Alert.SetActive (true);
	}

	public void TappedAlertButton ()
	{
		Alert.SetActive (false);
		// The field is cleared before the call, so a callback that opens a new alert keeps the new
		// alert's callback.
		PopupCallBack callback = alertCallBack;
		alertCallBack = null;
		if (callback != null) {
			callback (true);
		}
	}

	public void ShowNetWorkErrDialog ()
	{
		ShowAlert ("通信エラー", "通信に失敗しました。\n電波の良い場所で再度お試しください。", "OK", null);
	}

	public void ViewTuto1Popup ()
	{
		OpenLerpAlphaScale (Tuto1Popup, () => {
		});
	}

	public void CloseTuto1Popup ()
	{
		CloseLerpAlphaScale (Tuto1Popup, () => {
			Tuto1Popup.SetActive (false);
		});
	}

	public void ViewTuto2Popup ()
	{
		OpenLerpAlphaScale (Tuto2Popup, () => {
		});
	}

	public void CloseTuto2Popup ()
	{
		CloseLerpAlphaScale (Tuto2Popup, () => {
			Tuto2Popup.SetActive (false);
		});
	}
}
