/*
 * On enable, the heading reflects whether the finished flow was a restore or a purchase.
 */
using UnityEngine;
using UnityEngine.UI;

public class CampaginFinishPopup : MonoBehaviour {
	public Text Title;

	void OnEnable(){
		if (TDramaManager.instance.isRestore) {
			Title.text = "データ復元完了しました。";
		}else{
			Title.text = "購入ありがとうございました。";
		}
	}

	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
	}
}
