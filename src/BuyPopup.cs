/*
 * Fills the purchase popup with the icon and pack title passed in, plus the current situation's
 * title and short description read from TDramaManager.
 */
using UnityEngine;
using UnityEngine.UI;

public class BuyPopup : MonoBehaviour {
	public Image Icon;
	public Text PackTitle;
	public Text StoryTitle;
	public Text Description;

	public void SetData(Sprite icon, string packTitle){
		Icon.sprite = icon;
		PackTitle.text = packTitle;
		StoryTitle.text = TDramaManager.instance.GetCurrentSituation().title_text;
		Description.text = TDramaManager.instance.GetCurrentSituation().mini_description;
	}
	
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
	}
}
