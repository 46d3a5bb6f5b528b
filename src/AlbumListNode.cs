/*
 * Drives one album row for a situation. SetData picks the pack title, decides whether the play,
 * buy or not-open control shows, loads the thumbnail and then starts a staggered animation, and
 * builds one voice row per voice. Taps are forwarded to Album for playback and to
 * TopSceneController for navigation. Tapped releases every cached voice bundle of the drama before
 * opening the prologue.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class AlbumListNode : MonoBehaviour {

	public GameObject BuyButton;
	public GameObject PlayBtn;
	public GameObject NoOpen;
	
	public Text Titile;
	public Text Title_Text;
	public Image Thum;
	
	public GameObject Grid;
	public GameObject VoiceList;
	
	public GameObject MiniLoading;
	
	Api.TPaymentAPI tPaymentAPI;
	Api.ResRequest resR;

	TSituation situation;
	int selectIndex;

	/// <summary>
	/// Only special packs (is_charge_item "2") react; they show the special voice pack popup.
	/// </summary>
	public void TappedNoOpen(){
		
		if (situation.is_charge_item.Equals("2")) {
			GameObject.FindObjectOfType<TopSceneController>().ViewSpecialVoicePackPopup(situation.title_text);
		}
	}

	public void TappedBuy(){

		PlayerPrefs.SetInt("isFirst_" + TDramaManager.instance.selectedChara, 1);
		// Stores one less than this row's index before switching to the story list.
		TDramaManager.instance.selectIndex = selectIndex - 1;
		Debug.Log ("TappedBuy :: TDramaManager.instance.selectIndex :: " + TDramaManager.instance.selectIndex);
		GameObject.FindObjectOfType<TopSceneController>().CloseAlbum();
		GameObject.FindObjectOfType<TopSceneController>().ViewStoryList();
		
	}
	
	/// <summary>
	/// Stop is global, since one Album owns the single AudioSource.
	/// </summary>
	public void TappedStop(){
		GameObject.FindObjectOfType<Album>().tappedAutoStop();
	}
	
	/// <summary>
	/// Ignored while the row shows the buy or not-open control.
	/// </summary>
	public void TappedAutoPlay(){
		Debug.Log("AlbumListNode :: TappedAutoPlay");
		if (BuyButton.activeInHierarchy) {
			return;
		}
		
		if (NoOpen.activeInHierarchy) {
			return;
		}
		
		GameObject.FindObjectOfType<Album>().TappedAutoPlay(situation);
	}
	
	/// <summary>
	/// Unlike auto play, only the buy control blocks single play.
	/// </summary>
	public void TappedSinglePlay(string asseteBundel_){

		if (BuyButton.activeInHierarchy) {
			return;
		}
		
		GameObject.FindObjectOfType<Album>().TappedSinglePlay(situation, asseteBundel_);
	}
	
	/// <summary>
	/// Index is zero-based, and the label is one-based: index 2 shows "#3". Special packs get a
	/// fixed title instead.
	/// </summary>
	public void SetData(int index, TSituation situation_, Api.ResRequest resR_){
		selectIndex = index;
		situation = situation_;
		resR = resR_;

		int i = index + 1;
		if (!situation.is_charge_item.Equals("2")) {
			Titile.text = "V O I C E  P A C K   #" + i;
		}else{
			Titile.text = "特典ボイスパック";
		}
		
		Title_Text.text = situation.title_text;
		
		// Purchased or free-of-charge rows play. Otherwise the isOpen value computed by
		// Album.SetScroll decides. Closed special packs show the not-open control, and the rest
		// show the buy control.
		if (situation.is_purchased.Equals("1") || situation.is_charge_item.Equals("0")) {
			BuyButton.SetActive(false);
			PlayBtn.SetActive(true);
		}else if (situation.isOpen){
			BuyButton.SetActive(false);
			PlayBtn.SetActive(true);
		}else if(situation.is_charge_item.Equals("2")){
			NoOpen.SetActive(true);
		}else{
			BuyButton.SetActive(true);
		}

		resR.GetThumbnailImage("product_thum/product_thum_" + situation.situation_id + ".png", new Api.ResRequest.CallBackSprite((isSuccess2, sp) =>
		{
			if (isSuccess2){
				Thum.sprite = sp;
				
				MiniLoading.SetActive(false);

				StartCoroutine(startAnime(index));

			}else{
				Debug.Log("読み込み失敗");
			}
		}));
		SetScroll();
	}

	/// <summary>
	/// Delay grows by 0.2 seconds per row, so index 3 starts after 0.6 seconds.
	/// </summary>
	public IEnumerator startAnime(int index){
		
		float deley = (float)index / 5f;
		yield return new WaitForSeconds(deley);
		
		gameObject.GetComponent<Animator>().speed = 1.0f;
		
		yield return null;
	}
	
	/// <summary>
	/// Clears old voice rows before adding one per voice, so repeated SetData calls don't stack
	/// rows.
	/// </summary>
	void SetScroll(){
		
		foreach (Transform child in Grid.transform) {
			GameObject.Destroy(child.gameObject);
		}
		
		for (int i = 0; i < situation.voices.Length; i++) {
			
			GameObject cell = GameObject.Instantiate(VoiceList) as GameObject;
			cell.GetComponent<VoiceListNode>().SetData(situation, situation.voices[i]);
			cell.transform.SetParent(Grid.transform);
			RectTransform rt = cell.GetComponent<RectTransform>();
			rt.localScale = new Vector3(1f,1f,1f);

		}
	}
	
	/// <summary>
	/// Stops playback before unloading, because Unload(true) also destroys loaded clips. Removing
	/// the dictionary entries makes Album load those bundles again next time.
	/// </summary>
	public void Tapped(){
		PlayerPrefs.SetInt("isFirst_" + TDramaManager.instance.selectedChara, 1);

		GameObject.FindObjectOfType<Album>().tappedAutoStop();
		
		for (int j = 0; j < TDramaManager.instance.GetCurrentSituations().Length; j++) {
			for (int i = 0; i < TDramaManager.instance.GetCurrentSituations()[j].voices.Length; i++) {
				if (TDramaManager.instance.Assetes.ContainsKey(TDramaManager.instance.GetCurrentSituations()[j].voices[i].assete_bundle)) {
					TDramaManager.instance.Assetes[TDramaManager.instance.GetCurrentSituations()[j].voices[i].assete_bundle].Unload(true);
					TDramaManager.instance.Assetes.Remove(TDramaManager.instance.GetCurrentSituations()[j].voices[i].assete_bundle);

					Debug.Log("UnLoad :: " + TDramaManager.instance.GetCurrentSituations()[j].voices[i].assete_bundle);
				}
			}
		}

		Debug.Log ("selectIndex :: " + selectIndex);
		TDramaManager.instance.selectIndex = selectIndex;
		TDramaManager.instance.SetCurrentSituation(situation);
		
		GameObject.FindObjectOfType<TopSceneController>().ViewProlougePopUP();
	}

	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
	}
}
