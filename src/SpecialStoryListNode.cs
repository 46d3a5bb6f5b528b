/*
 * One list entry for the selected character's special story. It takes its icon, title and message
 * from parallel arrays and toggles between a paid button and a not-cleared button.
 */
using UnityEngine;
using Api;
using UnityEngine.UI;

public class SpecialStoryListNode : MonoBehaviour {

	public Image Icon;
	public Text title;
	public Text message;

	//writting by unity
	public Sprite[] sprites;
	public string[] titiles;
	public string[] messages;

	//writting by unity
	public GameObject PaidBtn;
	public GameObject NoClear;


	//お得シーン選択
	public void TappedNoCLear()
	{	
		FindObjectOfType<TopSceneController>().ViewSpecialStoryPackPopup(title.text);

	}

	//擬似的にお買い物→ベリー購入へ飛ぶ
	public void Tapped()
	{
		FindObjectOfType<TopSceneController>().ViewRenronexPopup();
	}

	public void SetData(bool isOpen)
	{
		if (isOpen) {
			PaidBtn.SetActive (true);
			NoClear.SetActive (false);
		} else {
			PaidBtn.SetActive (false);
			NoClear.SetActive (true);
		}
	}


	// Use this for initialization
	void Start () {
		// selectedChara is parsed as an index into all three arrays, so "2" picks the third
		// sprite, title and message; each array needs an element at that index.
		Icon.sprite = sprites [int.Parse (TDramaManager.instance.selectedChara)];
		title.text = titiles [int.Parse (TDramaManager.instance.selectedChara)];
		message.text = messages [int.Parse (TDramaManager.instance.selectedChara)];

	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
