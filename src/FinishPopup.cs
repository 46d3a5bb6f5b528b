/*
 * End-of-pack popup: it names the finished pack and points to the next one, using the zero-based
 * selectIndex.
 */
using UnityEngine;
using UnityEngine.UI;

public class FinishPopup : MonoBehaviour {

	public Text FinishTitle;

	public GameObject NextButton;
	public Text NextTitle;
	public Text NextText;

	public void TappedCharaTop(){
		TDramaManager.instance.selectIndex = -1;
		GameObject.FindObjectOfType<TopSceneController>().CloseStoryPopUP();
	}

	void OnEnable(){

		// One-based number of the pack just finished; selectIndex 1 gives "#2".
		int nextVoicePack = TDramaManager.instance.selectIndex + 1;

		if (TDramaManager.instance.GetCurrentSituation().is_charge_item.Equals("2")) {
			FinishTitle.text = "特典ボイスパックはここまで";
			NextText.text = "さらに続く、\nアフターストーリーもお楽しみ下さい。";
			NextTitle.text = "アフターストーリーへ";
			NextButton.SetActive(true);
		}else{
			FinishTitle.text = "ボイスパック#" + nextVoicePack + "はここまで";
			NextText.text = "続きのドキドキシチュエーションを\n楽しみたいなら…";

			NextButton.SetActive(false);
		}

		// For selectIndex up to 4, this overrides the text set above. Index 4 points to the
		// special pack, and a lower index such as 1 points to "#3". Above 4, the next button is
		// hidden unless the situation is a special pack.
		if (TDramaManager.instance.selectIndex <= 4) {
			int nextVoicePack2 = TDramaManager.instance.selectIndex + 2;
			if (TDramaManager.instance.selectIndex == 4) {
				NextTitle.text = "特典ボイスパックへ";
			}else{
				NextTitle.text = "ボイスパック#" + nextVoicePack2 + "へ";
			}

			NextButton.SetActive(true);
		}
	}

	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
	}
}
