/*
 * Plays a situation's voiced lines: each line shows a still image, plays a voice clip and types
 * out its words. OnEnable takes the situation from TDramaManager, sizes the arrays to its voice
 * count and shows the first still. checkDownLoading then hides the loading screen and makes the
 * first tappedScreen call. Later taps complete typing, reopen the text area, cut the voice short,
 * start the next line, or at the end open a free or paid finish popup, with current_voice_num,
 * isType and isFade shared with the coroutines.
 */
using UnityEngine;
using System.Collections;
using Api;
using UnityEngine.UI;
using System.Collections.Generic;

public class Story : MonoBehaviour {

	public static TSituation situation;
	private ResRequest resR;

	//背景
	public Image backGroundImage;
	public Text StoryText;

	public GameObject FreeFinishPopUp;
	public GameObject FreeFinishPopUp2;
	public GameObject FreeFinishPopUp3;
	public GameObject FreeFinishPopUp4;
	public Image StoryThum;
	public Image StoryThum2;

	public GameObject MiniLoading;
	public GameObject MiniLoading2;
	public GameObject TextArea;
	public GameObject CloseButton;
	public GameObject CommonButton;

	bool isStoryDownLoad= false;
	private CachingLoadAssetBundle cachingLoadAssetBundle;


	public AudioClip[] clips;
	public Sprite[] sprites;
	public AssetBundle[] bundles;


	/// <summary>
	/// Index of the next line to play. After a line starts it is one past that line, which is why
	/// the typing shortcut reads index current_voice_num - 1.
	/// </summary>
	int current_voice_num = 0;
	int downloaded_file = 0;
	int downloaded_still_file = 0;
	int total_download_file = 0;

	int rp = 0;

	/// <summary>
	/// Keeps the finish popup from opening more than once per run; reset in OnEnable.
	/// </summary>
	bool isFinish = false;

	public GameObject FadeInOut;
	bool isType;
	bool isFade;


	void Awake()
	{
		resR = gameObject.AddComponent<ResRequest>();
		cachingLoadAssetBundle = gameObject.AddComponent<CachingLoadAssetBundle>();
	}

	public void HideTextArea()
	{
		Debug.Log ("HideTextArea");
		TextArea.SetActive (false);
		CloseButton.SetActive (false);
	}

	public void ClosePopUP()
	{
		FreeFinishPopUp2.SetActive (false);
		// Closing this popup re-enters tappedScreen; at the end of the lines, the isFinish guard
		// stops a second finish popup.
		tappedScreen ();
	}

	public void TappedStoryList()
	{
		if (FindObjectOfType<TopSceneController> () != null) {
			FindObjectOfType<TopSceneController>().TappedStroyList ();

		}
	}

	public void TappedStoryList2()
	{
		FreeFinishPopUp2.SetActive (false);
		FindObjectOfType<TopSceneController>().TappedStroyListForPro ();
	}

	public void TappedStoryList3()
	{
		FreeFinishPopUp2.SetActive (false);
		FindObjectOfType<TopSceneController>().TappedStroyList ();
	}

	public void TappedStoryList4()
	{
		FreeFinishPopUp.SetActive (false);
		FindObjectOfType<TopSceneController>().TappedStroyListForPro ();
	}

	private void ToStoryList()
	{
	}

	void OnDisable()
	{
		Debug.Log ("OnDisable :: ");
		for (int i = 0; i < situation.voices.Length; i++) {
		}
		// Releases assets no longer referenced once the story view is hidden.
		Resources.UnloadUnusedAssets ();
	}

	void OnEnable()
	{
		isType = false;
		isFade = false;
		isFinish = false;
		BgmPlayer.instance.SetBGM ("Story");
		StoryText.text = string.Empty;

		Debug.Log ("Story ::::::::: OnEnable ()");
		situation = TDramaManager.instance.GetCurrentSituation ();
		System.Array.Resize<AudioClip>(ref clips,situation.voices.Length);
		System.Array.Resize<Sprite>(ref sprites,situation.voices.Length);
		System.Array.Resize<AssetBundle>(ref bundles,situation.voices.Length);


		// Two files are counted per voice line, e.g. 5 lines give 10, which DownLoadStillImage
		// shows as "0/10".
		total_download_file = situation.voices.Length * 2;
		current_voice_num = 0;
		downloaded_file = 0;
		downloaded_still_file = 0;


		//最初の画像を設定する
		Debug.Log ("########################");
		Debug.Log (TDramaManager.instance.GetCurrentSituation ().voices[0].still_file);
		Debug.Log ("########################");
		// The first still comes from the bundle named after the first voice's still_file, loading
		// the sprite of that same name.
		backGroundImage.sprite = TDramaManager.instance.Assetes [TDramaManager.instance.GetCurrentSituation ().voices[0].still_file].LoadAsset <Sprite> (TDramaManager.instance.GetCurrentSituation ().voices[0].still_file);
		
	}

	private void DownLoadStillImage()
	{
		Loading.instance.GaugeUpDate (0);
		Loading.instance.SetText ("0/" + total_download_file);

		for (int i = 0; i < situation.voices.Length; i++) {
			int tmp = i;
		}

		DownLoadVoices ();
	}

	private void DownLoadVoices()
	{
			StartCoroutine ("checkDownLoading");
	}


	public IEnumerator checkDownLoading()
	{
		int downloaded = 0;
		float per = 0;
		Debug.Log ("COMPLATE checkDownLoading");
		Loading.instance.HiddenLoading2 ();
		tappedScreen();
		yield return null;
	}
	private void ErrProgress ()
	{	
		PopupManager.instance.ShowNetWorkErrDialog ();
	}
	// Update is called once per frame
	void Update () {

		if (gameObject.GetComponent<AudioSource> ().isPlaying) {
		} else {
		}
	}
		

	public void tappedScreen(){
		/**
		 * 文章表示中にタップされたら文章を直ちに表示する
		 * 
		*/
		if (isFade) {
			return;
		}

		// While typing, a tap shows the whole line just started instead of advancing.
		if (isType) {
			StopCoroutine ("TypeWitter");
			StoryText.text = situation.voices [current_voice_num - 1].words;
			isType = false;
			return;
		}

		// A text area hidden by HideTextArea is reopened without advancing.
		if(!TextArea.activeInHierarchy){
			TextArea.SetActive(true);
			CloseButton.SetActive (true);
		}else if (gameObject.GetComponent<AudioSource>().isPlaying) {
			gameObject.GetComponent<AudioSource> ().Stop ();
			StopCoroutine ("TypeWitter");
			tappedScreen ();
		} else if (current_voice_num >= TDramaManager.instance.GetCurrentSituation ().voices.Length) {
			Debug.Log ("FINISH");
			// is_charge_item "0" selects the free finish popup; any other value selects the paid
			// one.
			if (situation.is_charge_item.Equals ("0")) {
				//無料
				if (isFinish) {
					return;
				}
				isFinish = true;
				FindObjectOfType<TopScenePopup> ().ViewFreeFinishPopup ();

			} else {
				//有料
				if (isFinish) {
					return;
				}
				isFinish = true;
				FindObjectOfType<TopScenePopup> ().ViewFinishPopup ();
			}
		} else {
			if (situation.voices [current_voice_num].is_shake.Equals ("1")) {
			}
			if (current_voice_num > 1 && !((Sprite)backGroundImage.sprite).name.Equals(TDramaManager.instance.GetCurrentSituation().voices[current_voice_num].still_file)) {
				Debug.Log("DoFadeInOut ###################### :: "+current_voice_num);
				StartCoroutine ("DoFadeInOut");
				return;
			} else {
				backGroundImage.sprite = sprites [current_voice_num];
				backGroundImage.sprite = TDramaManager.instance.Assetes [TDramaManager.instance.GetCurrentSituation ().voices[current_voice_num].still_file].LoadAsset <Sprite> (TDramaManager.instance.GetCurrentSituation ().voices[current_voice_num].still_file);
			}
				Debug.Log ("current_voice_num :: " + current_voice_num);
				// Writes 1 under the voice's bundle name before the clip plays.
				PlayerPrefs.SetInt (situation.voices[current_voice_num].assete_bundle, 1);
				gameObject.GetComponent<AudioSource> ().clip = TDramaManager.instance.Assetes [TDramaManager.instance.GetCurrentSituation ().voices[current_voice_num].assete_bundle].LoadAsset <AudioClip> (TDramaManager.instance.GetCurrentSituation ().voices[current_voice_num].assete_bundle);
				gameObject.GetComponent<AudioSource> ().volume = PlayerPrefs.GetFloat ("voice");
				gameObject.GetComponent<AudioSource> ().Play ();

					// current_voice_num is incremented after the line starts, so it points at the
					// next line.
					StartCoroutine ("TypeWitter", situation.voices[current_voice_num].words);
					current_voice_num++;
		}

	}

	IEnumerator DoFadeInOut(){
		Debug.Log ("FadeIn");
		// isFade is set until the line starts, so a tap in the fade-in is ignored rather than
		// starting another fade.
		isFade = true;
		isType = true;
		float alfa = 0;
		// About 20 steps of 0.05, each waiting at least 0.01 s. Alpha is then set to exactly 1
		// because float steps can stop just off 1.
		while (alfa < 1.0) {
			alfa += 0.05f;
			Debug.Log ("FadeIn :: alfa :: " + alfa);
			FadeInOut.GetComponent<CanvasGroup> ().alpha = alfa;

			yield return new WaitForSeconds (0.01f);
		}
		FadeInOut.GetComponent<CanvasGroup> ().alpha = 1;
		// The still and voice change while the overlay is fully opaque, so the switch is hidden.
		backGroundImage.sprite = sprites [current_voice_num];
		backGroundImage.sprite = TDramaManager.instance.Assetes [TDramaManager.instance.GetCurrentSituation ().voices[current_voice_num].still_file].LoadAsset <Sprite> (TDramaManager.instance.GetCurrentSituation ().voices[current_voice_num].still_file);
		Debug.Log ("current_voice_num :: " + current_voice_num);
		PlayerPrefs.SetInt (situation.voices[current_voice_num].assete_bundle, 1);
		gameObject.GetComponent<AudioSource> ().clip = TDramaManager.instance.Assetes [TDramaManager.instance.GetCurrentSituation ().voices[current_voice_num].assete_bundle].LoadAsset <AudioClip> (TDramaManager.instance.GetCurrentSituation ().voices[current_voice_num].assete_bundle);
		gameObject.GetComponent<AudioSource> ().volume = PlayerPrefs.GetFloat ("voice");
		gameObject.GetComponent<AudioSource> ().Play ();

		isFade = false;
		StartCoroutine ("TypeWitter", situation.voices[current_voice_num].words);
		current_voice_num++;
		int rp = current_voice_num;

		// The voice and typing already run while the overlay fades back to transparent.
		alfa = 1;
		while (alfa > 0.0) {
			alfa -= 0.05f;
			Debug.Log ("FadeOut :: alfa :: " + alfa);
			FadeInOut.GetComponent<CanvasGroup> ().alpha = alfa;
		
			yield return new WaitForSeconds (0.01f);
		}
		FadeInOut.GetComponent<CanvasGroup> ().alpha = 0;
	}

	public IEnumerator TypeWitter(string storyText) {
		isType = true;
		string viewStoryText = storyText;
		// The bound is inclusive, so the final pass shows the whole string, one more character
		// every 0.1 s.
		for( int i = 0; i <= viewStoryText.Length ; i++ ) {
			StoryText.text = viewStoryText.Substring (0, i);
			yield return new WaitForSeconds( 0.1f );
		}
		isType = false;
	}
}
