/*
 * Per-character link popup: selectedChara, parsed as an integer, indexes the parallel Url and
 * PassWord arrays, so "1" picks the second entry of each.
 */
using UnityEngine;
using UnityEngine.UI;

public class RenronexPopup : MonoBehaviour {

	public string[] Url;
	public string[] PassWord;
	public Text PWText;
	
	public void Tapped() {
		Application.OpenURL(Url[int.Parse(TDramaManager.instance.selectedChara)]);
	}

	/// <summary>
	/// Copies the character's password to the clipboard and confirms with an alert.
	/// </summary>
	public void TappedCopy() {
		
		UniClipboard.SetText(PassWord[int.Parse(TDramaManager.instance.selectedChara)]);
		PopupManager.instance.ShowAlert(string.Empty, "コピーしました", "OK", new PopupManager.PopupCallBack((isSuccess)=>{
			
		}));
	}

	void OnEnable(){
		PWText.text = PassWord[int.Parse(TDramaManager.instance.selectedChara)];
	}
	
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
	}
}
