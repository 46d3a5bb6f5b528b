/*
 * Runs the album screen. It builds one row per situation of the current drama, shows a detail
 * popup with a free, read or buy button, and runs the in-app purchase and then the server payment
 * report. For voice playback, TappedAutoPlay or TappedSinglePlay calls SetCurrentSituation, which
 * calls DownLoadVoices to fill clips from cached or newly loaded asset bundles. The
 * checkDownLoading coroutine waits until every clip is counted, then starts sequential or single
 * playback. Coroutines are started by name so that tappedAutoStop and SinglePlay can stop them by
 * name, and the title marquee shares CurrentVoiceCell and tmpVoiceText with them.
 */
using UnityEngine;
using System.Collections;
using LitJson;
using UnityEngine.UI;

[RequireComponent(typeof(AudioSource))]
public class Album : MonoBehaviour {
	
	TDrama drama;
	public GameObject Grid;
	public GameObject AlbumList;
	public GameObject AlbumSpace;
	public AudioClip[] clips;
	public AssetBundle[] bundles;
	Api.ResRequest resR;
	CachingLoadAssetBundle cachingLoadAssetBundle;
	TSituation situation;
	/// <summary>
	/// Number of clips ready for the current situation. It is raised in load callbacks as bundles
	/// arrive, and checkDownLoading polls it against the voice count.
	/// </summary>
	int downloaded_file;
	string nowPlayingfileName = string.Empty;
	/// <summary>
	/// Situation whose clips are already in clips. When it matches, DownLoadVoices skips loading.
	/// Writing "-1" forces the next request to reload.
	/// </summary>
	string nowPlayingSituationId = string.Empty;
	bool IsAutoPlay;
	/// <summary>
	/// Row whose title the marquee is scrolling. Its title is put back from tmpVoiceText whenever
	/// playback is stopped.
	/// </summary>
	GameObject CurrentVoiceCell;
	
	public GameObject Popup;
	public Text StoryTitile;
	public Text StoryDetail;
	public Image StoryThum;
	public GameObject FreeReadBtn;
	public GameObject ReadBtn;
	public GameObject BuyBtn;
	public Text BuyBtnText;
	public GameObject MiniLoading;
	
	Api.TPaymentAPI tPaymentAPI;

	public ScrollController scrollController;


	public void TappedScroll(int target){
		scrollController.SetCenterItem(target);
	}

	/// <summary>
	/// Two-stage purchase: the native store purchase comes first, and only on success is the
	/// receipt data sent to TPaymentAPI. Each failure branch hides the loading overlay and shows
	/// the same failure alert.
	/// </summary>
	public void TappedBuy(){
		Loading.instance.ViewLoading();
		
		TSituation situation = TDramaManager.instance.GetCurrentSituation();
		TProduct tProduct = GameObject.FindObjectOfType<NativeReciver>().GetProductById(situation.product_id);
		GameObject.FindObjectOfType<NativeReciver>().PurchaseByProductId(tProduct.identity_product, new NativeReciver.CallBack((isSuccess, SKU, orderId, signature, receipt, json_data)=>{
			
			if (isSuccess) {
                tPaymentAPI.SendPayment(situation.product_id, SKU, orderId, signature, receipt, json_data, new Api.TPaymentAPI.CallBackSendPayment((isSuccess2, paymentStatus) =>
                {

                    if (isSuccess2){

                        // On confirmed payment, the button swaps to read, and the purchase flag is
                        // set both in the manager and on the local copy. ReLoad then rebuilds the
                        // rows so their lock state follows the new flag.
                        BuyBtn.SetActive(false);
                        ReadBtn.SetActive(true);

                        TDramaManager.instance.UpDateIsPurchased(situation.situation_id);
                        situation.is_purchased = "1";
                        TDramaManager.instance.SetCurrentSituation(situation);
                        ReLoad();

						PopupManager.instance.ShowAlert("購入完了！", "人気モデル「星野ミサ」と本作だけのドキドキのストーリーを楽しんでね！", "OK", new PopupManager.PopupCallBack((isSuccess3)=>{
							
						}));
						
						Loading.instance.HiddenLoading();
					}else{

						Loading.instance.HiddenLoading();
						
						PopupManager.instance.ShowAlert(string.Empty, "購入に失敗しました", "OK", new PopupManager.PopupCallBack((isSuccess3)=>{
							
						}));
					}
				}));	
			}else{
				Loading.instance.HiddenLoading();
				
				PopupManager.instance.ShowAlert(string.Empty, "購入に失敗しました", "OK", new PopupManager.PopupCallBack((isSuccess3)=>{
					
				}));
			}
		}));
	}
	
	/// <summary>
	/// Re-reads the drama and rebuilds every row, which recomputes isOpen in SetScroll.
	/// </summary>
	void ReLoad(){
		drama = TDramaManager.instance.GetCurrent();
		SetScroll();
	}
	
	public void TappedCloseDetailPopUP(){
		Popup.SetActive(false);
	}
	
	/// <summary>
	/// Stores the tapped situation as current, because TappedBuy reads it back from the manager.
	/// </summary>
	public void TappedDetailPopUP(TSituation situation){

		Debug.Log("TappedDetailPopUP :: is_purchased :: " + situation.is_purchased);

		TDramaManager.instance.SetCurrentSituation(situation);

		MiniLoading.SetActive(true);
		StoryThum.sprite = null;
		Popup.SetActive(true);
		StoryTitile.text = situation.title;
		StoryDetail.text = situation.description;
		
		FreeReadBtn.SetActive(false);
		ReadBtn.SetActive(false);
		BuyBtn.SetActive(false);
		
		// Button precedence: product_id "0" shows the free button even if unpurchased, then a
		// purchased flag of "1" shows the read button. Otherwise the buy button shows the store
		// price.
		if (situation.product_id.Equals("0")) {
			FreeReadBtn.SetActive(true);
		}else if(situation.is_purchased.Equals("1")){
			ReadBtn.SetActive(true);
		}else{
			TProduct tProduct = GameObject.FindObjectOfType<NativeReciver>().GetProductById(situation.product_id);
			BuyBtnText.text = tProduct.price + "円で購入";
			BuyBtn.SetActive(true);
		}
		
		// The mini spinner is hidden only when the thumbnail loads; on failure it keeps spinning.
		resR.GetThumbnailImage("product_thum_big/product_thum_big_" + situation.situation_id + ".png", new Api.ResRequest.CallBackSprite((isSuccess2, sp) =>
		{
			if (isSuccess2){
				StoryThum.sprite = sp;
				
				MiniLoading.SetActive(false);
				
			}else{
				Debug.Log("読み込み失敗");
			}
		}));
	}
	
	/// <summary>
	/// Titles are restored before Stop, while isPlaying is still true. All three playback
	/// coroutines are then stopped by the names they were started with.
	/// </summary>
	public void tappedAutoStop() {
		Debug.Log("MemorialScene tappedAutoStop");
		
		if (gameObject.GetComponent<AudioSource>().isPlaying) {
			CurrentVoiceCell.transform.Find("Titile").GetComponent<Text>().text = tmpVoiceText;
			CurrentVoiceCell.GetComponent<VoiceListNode>().IsPlay(false);
			gameObject.GetComponent<AudioSource>().Stop();
		}
		StopCoroutine("voicePlayingText");
		StopCoroutine("voiceAutoPlaying");
		StopCoroutine("voicePlaying");
	}
	
	/// <summary>
	/// Starts sequential playback only for free or purchased packs; locked packs are ignored
	/// silently.
	/// </summary>
	public void TappedAutoPlay(TSituation situation_){
		tappedAutoStop();
		Debug.Log("TappedAutoPlay");
		
		if (!gameObject.GetComponent<AudioSource>().isPlaying) {
			if (situation_.is_purchased.Equals("1") || situation_.product_id.Equals("0")) {
				IsAutoPlay = true;
				SetCurrentSituation(situation_);
			}
		}
	}
	
	public void TappedSinglePlay(TSituation situation_, string selectVoice_){
		selectVoice = selectVoice_;
		IsAutoPlay = false;
		SetCurrentSituation(situation_);
	}
	
	void OnDisable() {
		Debug.Log ("OnDisable");
	}
	
	string selectVoice = string.Empty;
	
	/// <summary>
	/// Resizes clips to the voice count so that clips[i] lines up with voices[i].
	/// </summary>
	void SetCurrentSituation(TSituation situation_){
		Debug.Log("SetCurrentSituation");
		
		situation = situation_;
		System.Array.Resize(ref clips, situation.voices.Length);
		
		DownLoadVoices();
	}
	
	void DownLoadVoices(){
		downloaded_file = 0;
		Loading.instance.ViewLoading();

		Debug.Log("DownLoadVoices");
		
		// Same situation as last time: the clips are already present, so the counter is set to
		// full and checkDownLoading ends at once.
		if (!nowPlayingSituationId.Equals(situation.situation_id)) {
			Debug.Log("DownLoadVoices 00 ");

			for (int i = 0; i < situation.voices.Length; i++) {
				// Copy of the loop index for the callback, which may run after the loop has moved
				// on.
				int tmp = i;

				if (TDramaManager.instance.Assetes.ContainsKey(situation.voices[i].assete_bundle)) {
					Debug.Log("ALREADY ASSETE BUNDLE!! " + situation.voices[i].assete_bundle);
					
					AudioClip v_clip = TDramaManager.instance.Assetes[situation.voices[i].assete_bundle].LoadAsset<AudioClip>(situation.voices[i].assete_bundle);
					clips[i] = v_clip;
					downloaded_file++;
				}else{
					// Bundles are shared through TDramaManager.Assetes. A hit is used
					// synchronously, and a miss is loaded and then added to that dictionary.
					cachingLoadAssetBundle.LoadAssetBundle(situation.voices[i].assete_bundle, 2, new CachingLoadAssetBundle.CallBack((isSuccess, bundle)=>{
						// On failure, polling stops and the id is reset so that the next attempt
						// reloads everything.
						if (!isSuccess) {
							StopCoroutine("checkDownLoading");
							nowPlayingSituationId = "-1";
							Loading.instance.HiddenLoading();
							PopupManager.instance.ShowNetWorkErrDialog();
							return;
						}
						Debug.Log("ASSETBUNDLE LOADED!! :: " + situation.voices[tmp].assete_bundle);
						AudioClip v_clip = bundle.LoadAsset<AudioClip>(situation.voices[tmp].assete_bundle);
						clips[tmp] = v_clip;
						TDramaManager.instance.Assetes.Add(situation.voices[tmp].assete_bundle, bundle);
						downloaded_file++;
					}));
				}
			}
		}else{
			Debug.Log("DownLoadVoices 01 ");
			downloaded_file = situation.voices.Length;
		}
		// Set before asynchronous loads finish, which is why the failure path must reset it.
		nowPlayingSituationId = situation.situation_id;
		StartCoroutine("checkDownLoading");
	}
	
	/// <summary>
	/// While waiting, shows the loader's overall progress. When the count is reached, the gauge is
	/// filled, held for a tenth of a second, and the chosen playback starts.
	/// </summary>
	public IEnumerator checkDownLoading(){
		while(situation.voices.Length > downloaded_file){
			Loading.instance.SetSimpleGauge(cachingLoadAssetBundle.progress);
			yield return null;
		}
		Loading.instance.SetSimpleGauge(1.0F);
		
		yield return new WaitForSeconds(.1F);
		
		Debug.Log("COMPLATE checkDownLoading");
		
		Loading.instance.HiddenLoading();
		
		if (IsAutoPlay) {
			StartCoroutine("voiceAutoPlaying");
		}else{
			StartCoroutine("SinglePlay", selectVoice);
		}
	}
	
	/// <summary>
	/// The helpers are added here because Awake runs before OnEnable, and OnEnable hands resR to
	/// the rows through SetScroll.
	/// </summary>
	void Awake(){
		resR = gameObject.AddComponent<Api.ResRequest>();
		cachingLoadAssetBundle = gameObject.AddComponent<CachingLoadAssetBundle>();
		tPaymentAPI = gameObject.AddComponent<Api.TPaymentAPI>();
	}
	
	/// <summary>
	/// Plays every voice in list order, waiting for each clip to end and pausing one second between
	/// clips. SinglePlay is reached only with the audio stopped, so its stop branch never cancels
	/// this coroutine.
	/// </summary>
	public IEnumerator voiceAutoPlaying(){
		Debug.Log("MemorialScene voiceAutoPlaying");

		for (int i = 0; i < situation.voices.Length; i++) {
			SinglePlay(situation.voices[i].assete_bundle);
			while(gameObject.GetComponent<AudioSource>().isPlaying){
				yield return null;
			}
			
			Debug.Log("voiceAutoPlaying 00000000");
			yield return new WaitForSeconds(1.0F);
		}
		yield return null;
		
	}
	
	/// <summary>
	/// Toggle: if a clip is playing, it is stopped, and nowPlayingfileName is kept. Tapping the
	/// same file again therefore only stops it, while a different file starts.
	/// </summary>
	public void SinglePlay(string fileName){
		Debug.Log("MemorialScene SinglePlay");
		
		if (gameObject.GetComponent<AudioSource>().isPlaying) { 
			gameObject.GetComponent<AudioSource>().Stop();
			
			CurrentVoiceCell.GetComponent<VoiceListNode>().IsPlay(false);
			CurrentVoiceCell.transform.Find("Titile").GetComponent<Text>().text = tmpVoiceText;
			
			StopCoroutine("voicePlaying");
			StopCoroutine("voiceAutoPlaying");
			StopCoroutine("voicePlayingText");
		}else{
			nowPlayingfileName = string.Empty;
		}
		
		if (!nowPlayingfileName.Equals(fileName)) {
			if (CurrentVoiceCell != null) {
				CurrentVoiceCell.GetComponent<VoiceListNode>().IsPlay(false);
				CurrentVoiceCell.transform.Find("Titile").GetComponent<Text>().text = tmpVoiceText;
			}
			
			nowPlayingfileName = fileName;
			for (int i = 0; i < clips.Length; i++) {
				// The clip is matched by its asset name, and its row by a GameObject with the same
				// name as fileName.
				if (clips[i].name.Equals(fileName)) {
					
					gameObject.GetComponent<AudioSource>().clip = clips[i];
					gameObject.GetComponent<AudioSource>().volume =  PlayerPrefs.GetFloat("voice");
					gameObject.GetComponent<AudioSource>().Play();
					
					GameObject cell = GameObject.Find(fileName);
					cell.GetComponent<VoiceListNode>().IsPlay(true);
					
					// voicePlaying tracks the end of the clip, resets the row and starts the
					// marquee.
					StartCoroutine("voicePlaying", cell);
					break;
				}
			}
		}
	}
	
	string tmpVoiceText = string.Empty;
	
	/// <summary>
	/// Starting the marquee first is safe. Its first step writes Substring(0), the full text, so
	/// the title read next is still the original.
	/// </summary>
	public IEnumerator voicePlaying(GameObject cell){
		
		StartCoroutine("voicePlayingText", cell);
		
		Text voiceText = cell.transform.Find("Titile").GetComponent<Text>();
		
		tmpVoiceText = voiceText.text;
		
		
		while(gameObject.GetComponent<AudioSource>().isPlaying){
			yield return null;
		}
		
		cell.GetComponent<VoiceListNode>().IsPlay(false);

		StopCoroutine("voicePlayingText");
		voiceText.text = tmpVoiceText;
		yield return null;
	}
	
	/// <summary>
	/// Marquee that drops one leading character every half second and repeats while audio plays.
	/// For "ABC" it shows "ABC", "BC", "C", then starts over.
	/// </summary>
	public IEnumerator voicePlayingText(GameObject cell){
		CurrentVoiceCell = cell;
		
		Text voiceText = cell.transform.Find("Titile").GetComponent<Text>();
		string tmpVoiceText = voiceText.text;
		
		while(gameObject.GetComponent<AudioSource>().isPlaying){
			
			for (int i = 0; i < tmpVoiceText.Length; i++) {
				voiceText.text = tmpVoiceText.Substring(i);

				yield return new WaitForSeconds(.5F);
			}

			yield return null;
		}
		yield return null;
	
	}
	
	/// <summary>
	/// Each time the screen is shown, it forces voices to reload, stops any leftover audio and
	/// rebuilds the list.
	/// </summary>
	void OnEnable(){
		drama = TDramaManager.instance.GetCurrent();
		
		nowPlayingSituationId = "-1";
		if (gameObject.GetComponent<AudioSource>().isPlaying) {
			gameObject.GetComponent<AudioSource>().Stop();
		}
		
		SetScroll();
	}
	
	/// <summary>
	/// Once an unpurchased charge item ("1") is met, allOpenFlg stays false, so it and every later
	/// row are closed. For free, bought, unbought charge, free, isOpen runs true, true, false,
	/// false.
	/// </summary>
	void SetScroll(){

		foreach (Transform child in Grid.transform) {
			GameObject.Destroy(child.gameObject);
		}

		bool allOpenFlg = true;

		for (int i = 0; i < TDramaManager.instance.GetCurrentSituations().Length; i++) {

			if (TDramaManager.instance.GetCurrentSituations()[i].is_purchased.Equals("0") && TDramaManager.instance.GetCurrentSituations()[i].is_charge_item.Equals("1")) {
				allOpenFlg = false;
			}

			TDramaManager.instance.GetCurrentSituations()[i].isOpen = allOpenFlg;
			int tmp = i;

			// Each row is preceded by a spacer instance in the grid.
			GameObject albumSpace = GameObject.Instantiate(AlbumSpace) as GameObject;
			albumSpace.transform.SetParent(Grid.transform);
			RectTransform rt_space = albumSpace.GetComponent<RectTransform>();
			rt_space.localScale = new Vector3(1f,1f,1f);

			GameObject cell = GameObject.Instantiate(AlbumList) as GameObject;
			cell.GetComponent<AlbumListNode>().SetData(tmp, TDramaManager.instance.GetCurrentSituations()[i], resR);
			cell.transform.SetParent(Grid.transform);
			RectTransform rt = cell.GetComponent<RectTransform>();
			rt.localScale = new Vector3(1f,1f,1f);
		}
	}
	
	void Update () {
	}
}
