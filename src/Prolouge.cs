/*
 * Plays a scripted sequence of TStory entries from TDramaManager, one entry per screen tap.
 * OnEnable loads the entries and shows the first background. After that, each tappedScreen call
 * advances lineNumber and applies that entry's name plate, sound effect, background and effect
 * before TypeWitter reveals its words. The isTyping and isFade flags are shared with the
 * coroutines: a tap during a fade is ignored, and a tap during typing only completes the text. An
 * "in" effect fades the overlay up before advancing, an "out" effect fades it down before typing,
 * and tapping past the last entry fades out and calls TopSceneController.TappedStory.
 */
using UnityEngine;
using System.Collections;
using Api;
using UnityEngine.UI;
using LitJson;
using System.Collections.Generic;

/**
 * プロローグの制御
 * 
 */

public class Prolouge : MonoBehaviour {

	TStoryAPI tStoryAPI;
	private ResRequest resR;

	//背景
	public Image backGroundImage;
	public Text Story;
	public GameObject CharaNamePlate;
	public Text CharaName;
	private bool isStoryDownLoad = false;
	/// <summary>
	/// Index of the entry on screen. It is -1 between OnEnable and the first tap, so that tap's
	/// increment lands on entry 0.
	/// </summary>
	public int lineNumber=0;
	TStory[] arrayStory;
	bool isNextStory;
	bool isPrintStoryNow;
	bool isNextScene;
	/// <summary>
	/// Timing for typewriter(): the next character is revealed once Time.time passes nextTime, and
	/// a nextTime of 0 makes the first call reveal at once.
	/// </summary>
	float nextTime;
	float delay=0.03f;
	int length=0;
	int tmpLinuNumber=0;
	TDrama drama;
	TSituation situation;
	public GameObject FadeInOut;
	bool isTyping;
	bool isFade;



	void Awake ()
	{
		tStoryAPI = gameObject.AddComponent<TStoryAPI>();
		resR = gameObject.AddComponent<ResRequest>();
	}

	void OnEnable()
	{
		// The overlay starts transparent, and tappedScreen tests exactly this to decide whether an
		// "in" fade is still due.
		FadeInOut.GetComponent<CanvasGroup> ().alpha = 0;
		isFade = false;
		CharaNamePlate.SetActive (false);
		CharaName.text = string.Empty;
		isNextStory = false;
		isNextScene = false;
		nextTime = 0;
		delay = 0.03f;
		Story.text = string.Empty;
		backGroundImage.sprite = null;
		BgmPlayer.instance.SetBGMStory ("Prolouge");
		drama = TDramaManager.instance.GetCurrent ();
		situation = TDramaManager.instance.GetCurrentSituation ();
		arrayStory = TDramaManager.instance.storys;

		isStoryDownLoad = true;
		// lineNumber is still 0 here (its start value, and what OnDisable resets it to), so the
		// first entry's background shows before any tap.
		backGroundImage.sprite = TDramaManager.instance.Assetes[arrayStory[lineNumber].background].LoadAsset<Sprite>(arrayStory[lineNumber].background);
		lineNumber = -1;

	}

	void OnDisable()
	{
		// Resetting the counters here makes the next OnEnable start again from the first entry.
		length = 0;
		lineNumber = 0;
		tmpLinuNumber = 0;
		CharaNamePlate.SetActive (false);
	}

	private void ErrProgress ()
	{	
		PopupManager.instance.ShowNetWorkErrDialog ();
	}

	// Update is called once per frame
	void Update () {
	}

	void typewriter()
	{
		// Each call after nextTime reveals one more character. With delay 0.03, a 10-character
		// line needs about 0.3 s of calls, after which isNextStory is set.
		if(Time.time >nextTime || nextTime == 0)
		{
			//文章画面を表示
			if(lineNumber == 0){
			}

			if(length < arrayStory[lineNumber].words.Length)
			{
				length++;

			}else{
				isNextStory =true;
			}
			Story.text = arrayStory[lineNumber].words.Substring(0,length);
			nextTime = Time.time + delay;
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

		// A tap while text is typing stops the coroutine and shows the whole line instead of
		// advancing.
		if (isTyping) {
			StopCoroutine ("TypeWitter");
			typewriterEnd();
			return;
		}

		// The lineNumber >= 0 test skips the -1 start. An "in" entry with a transparent overlay
		// fades in first; FadeIn then calls this method again, and with alpha now 1 the tap falls
		// through and advances.
		if (lineNumber >= 0 && arrayStory [lineNumber].effect.Equals ("in")) {
			Debug.Log ("tappedScreen 0011 :: " + arrayStory [lineNumber].effect);
			if (FadeInOut.GetComponent<CanvasGroup> ().alpha == 0) {
				Debug.Log ("tappedScreen 0000");
				StartCoroutine ("FadeIn");
				return;
			}
		}
			
		++lineNumber;

		if (lineNumber < arrayStory.Length) {
			// An empty name hides the plate and clears the previous speaker's name.
			if(arrayStory[lineNumber].name.Length<1){
				CharaNamePlate.SetActive (false);
				CharaName.text = string.Empty;
			}else{
				CharaNamePlate.SetActive (true);
				try{
					CharaName.text = arrayStory[lineNumber].name;
				}catch{
				}
			}

			//SEを鳴らす
			if (arrayStory [lineNumber].se != null && !arrayStory [lineNumber].se.Equals (string.Empty)) {
				gameObject.GetComponent<AudioSource> ().clip = TDramaManager.instance.Assetes [arrayStory [lineNumber].se].LoadAsset <AudioClip> (arrayStory [lineNumber].se);
				// PlayerPrefs.GetFloat gives 0 for an unset "voice" key, so the effect plays
				// silent until a volume is saved in Setting.
				gameObject.GetComponent<AudioSource> ().volume = PlayerPrefs.GetFloat ("voice");
				gameObject.GetComponent<AudioSource> ().Play ();
			}
			// The bundle is looked up by the entry's background name, and the sprite of that same
			// name is loaded from it.
			backGroundImage.sprite = TDramaManager.instance.Assetes [arrayStory [lineNumber].background].LoadAsset <Sprite> (arrayStory [lineNumber].background);

			if (arrayStory [lineNumber].effect.Equals ("shake")) {
				Handheld.Vibrate ();
			}

			// An "out" entry clears the text and fades the overlay down; FadeOut starts typing
			// only when the fade ends.
			if (arrayStory [lineNumber].effect.Equals ("out")) {
				Story.text = string.Empty;
				StartCoroutine ("FadeOut");
			} else {	
				// Stopping by name first keeps two typing coroutines from writing to Story.text at
				// once.
				StopCoroutine ("TypeWitter");
				StartCoroutine ("TypeWitter");
			}
		} else {
			// Past the last entry, the screen fades to opaque and control goes back to
			// TopSceneController.
			StartCoroutine("FinishFadeOut");
		}
	}

	private IEnumerator FinishFadeOut(){
		// isFade stays true after this fade, so further taps are ignored until OnEnable resets it.
		isFade = true;
		float alfa = 0;
		// Steps of 0.05 give about 20 passes. Alpha is then forced to exactly 1 because float
		// addition can stop just short of or past 1.
		while (alfa < 1.0) {
			alfa += 0.05f;
			Debug.Log ("FadeIn :: alfa :: " + alfa);
			FadeInOut.GetComponent<CanvasGroup> ().alpha = alfa;
			yield return new WaitForSeconds (0.01f);
		}
		FadeInOut.GetComponent<CanvasGroup> ().alpha = 1;
		FindObjectOfType<TopSceneController>().TappedStory ();
		yield return 0;

	}

	public IEnumerator TypeWitter() {

		isTyping = true;
		// The bound is inclusive, so the last pass shows the whole string: for "abc" the text goes
		// "", "a", "ab", "abc", 0.1 s apart.
		for( int i = 0; i <= arrayStory[lineNumber].words.Length ; i++ ) {
			Story.text = arrayStory[lineNumber].words.Substring (0, i);
			yield return new WaitForSeconds( 0.1f );
		}
		isTyping = false;
		if (arrayStory [lineNumber].effect.Equals ("in")) {
		} else {
			isTyping = false;
		}
	}

	void nextStory(){	
		length = 0;
		isNextStory = false;
		// lineNumber ends up at tmpLinuNumber after the increment, so successive calls step
		// through entries 1, 2, 3. This updates name, background and sound but starts no typing.
		tmpLinuNumber++;
		if(lineNumber> arrayStory.Length){
			lineNumber = arrayStory.Length-1;
		}

		lineNumber = tmpLinuNumber;
		if (lineNumber < arrayStory.Length) {
			if(arrayStory[lineNumber].name.Length<1){
				CharaNamePlate.SetActive(false);
				CharaName.text = string.Empty;
			}else{
				CharaNamePlate.SetActive(true);
				try{
					CharaName.text = arrayStory[lineNumber].name;
				}catch{
				}
			}

			backGroundImage.sprite = TDramaManager.instance.Assetes [arrayStory [lineNumber].background].LoadAsset <Sprite> (arrayStory [lineNumber].background);

			//SEを鳴らす
			if (arrayStory [lineNumber].se != null && !arrayStory [lineNumber].se.Equals (string.Empty)) {
				gameObject.GetComponent<AudioSource> ().clip = TDramaManager.instance.Assetes [arrayStory [lineNumber].se].LoadAsset <AudioClip> (arrayStory [lineNumber].se);
				gameObject.GetComponent<AudioSource> ().volume = PlayerPrefs.GetFloat ("voice");
				gameObject.GetComponent<AudioSource> ().Play ();
			}
		}
	}

	//文字をずらーっと出力するところ
	private void typewriterEnd()
	{
		isNextStory = true;
		// A negative lineNumber (before the first tap) is clamped to 0 so the index below stays in
		// range.
		if(lineNumber <0){
			lineNumber = 0;
		}
		Story.text = arrayStory[lineNumber].words;
		isTyping = false;

		if (arrayStory [lineNumber].effect.Equals ("in")) {

		} else {
			isTyping = false;
		}
	}

	IEnumerator FadeIn(){
		Debug.Log ("FadeIn");
		isFade = true;
		float alfa = 0;
		while (alfa < 1.0) {
			alfa += 0.05f;
			FadeInOut.GetComponent<CanvasGroup> ().alpha = alfa;

			yield return new WaitForSeconds (0.01f);
		}
		FadeInOut.GetComponent<CanvasGroup> ().alpha = 1;
		isTyping = false;
		yield return 0;
		// isFade is cleared before re-entering tappedScreen; otherwise its first check would drop
		// this call.
		isFade = false;
		tappedScreen();
	}

	IEnumerator FadeOut(){
		Debug.Log ("FadeOut");
		isFade = true;
		float alfa = 1;
		while (alfa > 0.0) {
			alfa -= 0.05f;
			FadeInOut.GetComponent<CanvasGroup> ().alpha = alfa;

			yield return new WaitForSeconds (0.01f);
		}
		FadeInOut.GetComponent<CanvasGroup> ().alpha = 0;
		isFade = false;
		// Typing for the "out" entry begins only after the overlay is fully transparent.
		StopCoroutine ("TypeWitter");
		StartCoroutine ("TypeWitter");
		yield return 0;
	}

	//スキップボタンが押されたら
	public void tappedTopScene()
	{
		// Leaves the prologue by loading the Top scene.
		AppUtil.LoadLevel ("Top");
	}

	//壁ドンシーンに
	public void tappedKabedonScene()
	{
		AppUtil.LoadLevel ("KabedonScene");
	}
}
