using UnityEngine;
using System.Collections;
using UnityEngine.UI;
public class TopSceneController : MonoBehaviour {
	public static TSituation situation;
	public GameObject TopPopUP;
	public GameObject DramaListPopUP;	
	public GameObject StoryListPopUP;
	public GameObject ProlougePopUP;
	public GameObject StoryPopUP;
	public GameObject AlbumPopUP;
	public GameObject StoryDetailPopUp;
	public GameObject StoryList;
	public GameObject StoryListforpro;
	Api.TStoryAPI tStoryAPI;
	Api.TDramaAPI tDramaAPI;
	Api.TPaymentAPI tPaymentAPI;
	Api.TBannerAPI tBannerAPI;
	Api.ResRequest resR;
	TDrama[] dramas;
	public GameObject Grid;
	public GameObject DramaList;
	public GameObject CampaignBanner;
	public GameObject CharaTop;
	public GameObject Profile;
	public GameObject Album;
	public GameObject SettingPopup;
	TProductVoice voice;
	public Image CharaTopImage;
	public Image CharaProfileImage;
	CachingLoadAssetBundle assetBundleDownload;
	public GameObject StoryListGrid;
	public GameObject SpecialStoryListGrid;
	public GameObject StoryListNode;
	public GameObject SpecialVoiceListNode;
	public GameObject SpecialStoryListNode;
	public GameObject BuyPopup;
	public GameObject SpecialVoicePackPopup;
	public GameObject SpecialStoryPackPopup;
	public AudioClip[] StartVoices;
	public GameObject RenronexPopup;
	public GameObject PresentBanner;
	public GameObject CampaginFinishPopup;
	public GameObject VoicePlayer;
	public GameObject RestoreFinishPopup;
    bool isClearing = false;

	public void CloseRestoreFinishPopup(){
		PopupManager.instance.CloseLerpAlphaScale(RestoreFinishPopup, () => {
			RestoreFinishPopup.SetActive(false);
		});
	}


	public void ViewCampaginFinishPopup(){
		PopupManager.instance.OpenLerpAlphaScale(CampaginFinishPopup, () => {
		});
	}

	public void CloseCampaginFinishPopup(){
		PopupManager.instance.CloseLerpAlphaScale(CampaginFinishPopup, () => {
			CampaginFinishPopup.SetActive(false);
		});
	}

	public void CloseRenronexPopup(){
		PopupManager.instance.CloseLerpAlphaScale(RenronexPopup, () => {
			RenronexPopup.SetActive(false);
		});
	}

	public void ViewRenronexPopup(){
		PopupManager.instance.OpenLerpAlphaScale(RenronexPopup, () => {
		});
	}

	public void TappedPresent(){
		#if UNITY_ANDROID
		Application.OpenURL("https://app.example/webview/present/?uuid=" + Me.instance.getUuId ());
		#else
		Application.OpenURL("https://app.example/webview/present/?uuid=" + Me.instance.getUuId ());
		#endif
	}

	public void TappedContact(){
		#if UNITY_ANDROID
		Application.OpenURL("https://app.example/webview/contact/?uuid=" + Me.instance.getUuId ());
		#else
		Application.OpenURL("https://app.example/webview/contact/?uuid=" + Me.instance.getUuId ());
		#endif
	}

	public void TappedRecommend(){
		#if UNITY_ANDROID
		Application.OpenURL("https://app.example/webview/recommend/?uuid=" + Me.instance.getUuId ());
		#else
		Application.OpenURL("https://app.example/webview/recommend/?uuid=" + Me.instance.getUuId ());
		#endif
	}
	public void PlaySingle(string fileName){
		StartCoroutine(DownLoadVoices(fileName));
	}
	public IEnumerator DownLoadVoices(string fileName){
		Loading.instance.ViewLoading ();
		if(TDramaManager.instance.Assetes.ContainsKey(fileName)) {
			var clip_ = TDramaManager.instance.Assetes[fileName].LoadAsset<AudioClip>(fileName);
			GameObject.Find("VoicePlayer").GetComponent<AudioSource>().clip = clip_;
			GameObject.Find("VoicePlayer").GetComponent<AudioSource>().volume = PlayerPrefs.GetFloat("voice");
			GameObject.Find("VoicePlayer").GetComponent<AudioSource>().Play();
			Loading.instance.HiddenLoading ();
		}else{
			bool isDownLoading = true;
			assetBundleDownload.LoadAssetBundle(fileName, 1, (bool isSuccess, AssetBundle bundle ) => {
				if(isSuccess) {
					TDramaManager.instance.Assetes.Add(fileName,bundle);
				}else{
					PopupManager.instance.ShowNetWorkErrDialog();
				}
				Loading.instance.HiddenLoading();
				isDownLoading = false;
			});
			while(isDownLoading){
				yield return 0;
			}
			if(!TDramaManager.instance.Assetes.ContainsKey(fileName)) {
				yield break;
			}
			var clip = TDramaManager.instance.Assetes[fileName].LoadAsset<AudioClip>(fileName);
		GameObject.Find("VoicePlayer").GetComponent<AudioSource>().clip = clip;
			GameObject.Find("VoicePlayer").GetComponent<AudioSource>().volume = PlayerPrefs.GetFloat("voice");
		GameObject.Find("VoicePlayer").GetComponent<AudioSource>().Play();
		}
		yield return null;
	}

	public void ViewSpecialStoryPackPopup(string Title){
		SpecialStoryPackPopup.GetComponent<SpecialVoicePackPopup> ().SetData (Title);
		PopupManager.instance.OpenLerpAlphaScale(SpecialStoryPackPopup, () => {
		});
	}

	public void CloseSpecialStoryPackPopup(){
		PopupManager.instance.CloseLerpAlphaScale(SpecialStoryPackPopup, () => {
			SpecialStoryPackPopup.SetActive(false);
		});
	}

	public void ViewSpecialVoicePackPopup(string Title){
		SpecialVoicePackPopup.GetComponent<SpecialVoicePackPopup> ().SetData (Title);
		PopupManager.instance.OpenLerpAlphaScale(SpecialVoicePackPopup, () => {
		});
	}

	public void CloseSpecialVoicePackPopup(){
		PopupManager.instance.CloseLerpAlphaScale(SpecialVoicePackPopup, () => {
			SpecialVoicePackPopup.SetActive(false);
		});
	}

	public void ViewBuyPopup(Sprite Icon,string packTitle){
		BuyPopup.GetComponent<BuyPopup> ().SetData (Icon,packTitle);
		PopupManager.instance.OpenLerpAlphaScale(BuyPopup, () => {
		});
	}

	public void CloseStoryPopUP2StoryList(){

		FindObjectOfType<TopScenePopup>().FinishPopup.SetActive(false);
		FindObjectOfType<TopScenePopup>().FreeFinishPopup.SetActive(false);
		ClearStoryAssteBundles ();
		BgmPlayer.instance.SetBGMStory("Top");

		if(TDramaManager.instance.selectIndex > -1){
			ViewStoryList ();
		}else{

			PopupManager.instance.CloseLerpAlphaScale(StoryPopUP, () => {
				StoryPopUP.SetActive(false);
				ViewStoryList ();
			});

		}
	}

    public void ResetCloseStoryPopUP()
    {
        Debug.Log("ResetCloseStoryPopUP");
        TDramaManager.instance.selectIndex = -1;
        TDramaManager.instance.temp_selectIndex = -1;
        CloseStoryPopUP();
    }

	public void CloseStoryPopUP(){
   
        Debug.Log("CloseStoryPopUP");
        TDramaManager.instance.selectIndex = -1;
        TDramaManager.instance.temp_selectIndex = -1;
		FindObjectOfType<TopScenePopup> ().FinishPopup.SetActive (false);
		FindObjectOfType<TopScenePopup> ().FreeFinishPopup.SetActive (false);
		ClearStoryAssteBundles ();
		BgmPlayer.instance.SetBGMStory ("Top");
		PopupManager.instance.CloseLerpAlphaScale (StoryPopUP, () => {
			StoryPopUP.SetActive (false);
		});

	}
	public void ClearStoryAssteBundles(){
		isClearing = true;
		for(int j = 0 ; j < TDramaManager.instance.storys.Length ; j++){
			if(TDramaManager.instance.Assetes.ContainsKey(TDramaManager.instance.storys[j].background)){
				TDramaManager.instance.Assetes[TDramaManager.instance.storys[j].background].Unload(true);
				TDramaManager.instance.Assetes.Remove(TDramaManager.instance.storys[j].background);
			}
		}

		for(int j = 0 ; j < TDramaManager.instance.GetCurrentSituation().voices.Length ; j++){
			if(TDramaManager.instance.Assetes.ContainsKey(TDramaManager.instance.GetCurrentSituation().voices[j].assete_bundle)){
				TDramaManager.instance.Assetes[TDramaManager.instance.GetCurrentSituation().voices[j].assete_bundle].Unload(true);
				TDramaManager.instance.Assetes.Remove(TDramaManager.instance.GetCurrentSituation().voices[j].assete_bundle);
			}
		}

		for(int j = 0 ; j < TDramaManager.instance.GetCurrentSituation().voices.Length ; j++){
			if(TDramaManager.instance.Assetes.ContainsKey(TDramaManager.instance.GetCurrentSituation().voices[j].still_file)){
				TDramaManager.instance.Assetes[TDramaManager.instance.GetCurrentSituation().voices[j].still_file].Unload(true);
				TDramaManager.instance.Assetes.Remove(TDramaManager.instance.GetCurrentSituation().voices[j].still_file);
			}
		}

		for(int j = 0 ; j < TDramaManager.instance.storys.Length ; j++){
			if(TDramaManager.instance.storys[j].se != null && !TDramaManager.instance.storys[j].se.Equals(string.Empty) && TDramaManager.instance.Assetes.ContainsKey(TDramaManager.instance.storys[j].se) ){
				TDramaManager.instance.Assetes[TDramaManager.instance.storys[j].se].Unload(true);
				TDramaManager.instance.Assetes.Remove(TDramaManager.instance.storys[j].se);

			}
		}
		Resources.UnloadUnusedAssets();
		isClearing = false;

	}
	IEnumerator DownLoadStoryBackGround(){
        while(isClearing){
            yield return new WaitForSeconds(2);
        }
        int total_assets = TDramaManager.instance.storys.Length + TDramaManager.instance.GetCurrentSituation().voices.Length * 2;
        for(int k = 0 ; k < TDramaManager.instance.storys.Length ; k++){
            if(TDramaManager.instance.storys[k].se != null && !TDramaManager.instance.storys[k].se.Equals(string.Empty) ){
                total_assets++;
            }
        }
        int downLoaded = 0;
        for(int i = 0 ; i < TDramaManager.instance.storys.Length ; i++){
            int index = i;
            if(TDramaManager.instance.Assetes.ContainsKey(TDramaManager.instance.storys[index].background)) {                
                yield return 0;
                downLoaded++;
            }else{
                Debug.Log(index + " :00: " +TDramaManager.instance.storys[index].background);
                bool isDownLoading = false;
                assetBundleDownload.LoadAssetBundleSprite(TDramaManager.instance.storys[index].background, 1, (bool isSuccess, AssetBundle bundle ) => {
                    if(isSuccess) {
                        Debug.Log(index + " : " +  bundle.name);
                        Debug.Log(index + " : " +  TDramaManager.instance.storys[index].background);
                        isDownLoading = true;
                        TDramaManager.instance.Assetes.Add(TDramaManager.instance.storys[index].background,bundle);
                    }else{
                        DownLoadStoryFailed();
                    }
                });
                while(!isDownLoading){
                    yield return 0;                
                }
                downLoaded++;
            }
            float gauge = (float)downLoaded/(float)total_assets;
            Loading.instance.SetGauge(gauge);
        }
        for(int i = 0 ; i < TDramaManager.instance.GetCurrentSituation().voices.Length ; i++){
            int index = i;
            if(TDramaManager.instance.Assetes.ContainsKey(TDramaManager.instance.GetCurrentSituation().voices[index].assete_bundle)) {                
                yield return 0;
                downLoaded++;
            }else{
                bool isDownLoading = false;
                assetBundleDownload.LoadAssetBundle(TDramaManager.instance.GetCurrentSituation().voices[index].assete_bundle, 1, (bool isSuccess, AssetBundle bundle ) => {
                    if(isSuccess) {
                        isDownLoading = true;
                        TDramaManager.instance.Assetes.Add(TDramaManager.instance.GetCurrentSituation().voices[index].assete_bundle,bundle);
                    }else{
                        DownLoadStoryFailed();
                    }
                });
                while(!isDownLoading){
                    yield return 0;                
                }
                downLoaded++;
            }
            float gauge = (float)downLoaded/(float)total_assets;
            Loading.instance.SetGauge(gauge);
        }
        for(int i = 0 ; i < TDramaManager.instance.GetCurrentSituation().voices.Length ; i++){
            int index = i;
            if(TDramaManager.instance.Assetes.ContainsKey(TDramaManager.instance.GetCurrentSituation().voices[index].still_file)) {                
                yield return 0;
                downLoaded++;
            }else{
                bool isDownLoading = false;
                assetBundleDownload.LoadAssetBundleSprite(TDramaManager.instance.GetCurrentSituation().voices[index].still_file, 1, (bool isSuccess, AssetBundle bundle ) => {
                    if(isSuccess) {
                        Debug.Log(bundle.name);
                        Debug.Log(TDramaManager.instance.GetCurrentSituation().voices[index].still_file);
                        isDownLoading = true;
                        TDramaManager.instance.Assetes.Add(TDramaManager.instance.GetCurrentSituation().voices[index].still_file,bundle);
                    }else{
                        DownLoadStoryFailed();
                    }
                });
                while(!isDownLoading){
                    yield return 0;                
                }
                downLoaded++;
            }
            float gauge = (float)downLoaded/(float)total_assets;
            Loading.instance.SetGauge(gauge);
        }

        for(int i = 0 ; i < TDramaManager.instance.storys.Length ; i++){
            if(TDramaManager.instance.storys[i].se != null && !TDramaManager.instance.storys[i].se.Equals(string.Empty) ){
                if(TDramaManager.instance.Assetes.ContainsKey(TDramaManager.instance.storys[i].se)){
                    yield return 0;
                    downLoaded++;
                }else{
                    bool isDownLoading = false;
                    int index = i;
                    assetBundleDownload.LoadAssetBundleSprite(TDramaManager.instance.storys[index].se, 1, (bool isSuccess, AssetBundle bundle ) => {
                        if(isSuccess) {
                            Debug.Log(bundle.name);
                            Debug.Log(TDramaManager.instance.storys[index].se);
                            isDownLoading = true;
                            TDramaManager.instance.Assetes.Add(TDramaManager.instance.storys[index].se,bundle);
                        }else{
                            DownLoadStoryFailed();
                        }
                    });
                    while(!isDownLoading){
                        yield return 0;                
                    }
                    downLoaded++;
                }
            }
        }

        Loading.instance.HiddenLoadingChara ();
        AlbumPopUP.SetActive(false);
        PopupManager.instance.OpenLerpAlphaScale(ProlougePopUP, () => {
        });
        yield return null;

	}
	void DownLoadStoryFailed(){
		StopCoroutine ("DownLoadStoryBackGround");
		TDramaManager.instance.selectIndex = -1;
		Loading.instance.HiddenLoadingChara ();
		PopupManager.instance.ShowNetWorkErrDialog ();
	}
	public void ViewProlougePopUP(){
		Loading.instance.ViewLoadingChara ();
		CampaginFinishPopup.SetActive (false);
		RestoreFinishPopup.SetActive (false);
		if(tStoryAPI == null) {
			tStoryAPI = gameObject.AddComponent< Api.TStoryAPI>();
		}
		tStoryAPI.Request(TDramaManager.instance.GetCurrentSituation().situation_id, (bool isSuccess01, TStory[] storys_ ) => {
			if(!isSuccess01) {
				DownLoadStoryFailed();
				return;
			}
			TDramaManager.instance.storys = storys_;
			StartCoroutine ("DownLoadStoryBackGround");

		});
	}

	public void CloseProlougePopUP(){
		TDramaManager.instance.selectIndex = -1;
		PopupManager.instance.CloseLerpAlphaScale(ProlougePopUP, () => {
			BgmPlayer.instance.SetBGMStory("Main");
			ProlougePopUP.SetActive(false);
		});
	}
	public void ReLoadStoryList(){
		SetStoryList ();
	}
	void SetStoryList(){
		if(resR == null) {
			resR = gameObject.AddComponent< Api.ResRequest>();
		}
		Debug.Log ("SETSCROLL");
		foreach (Transform children in StoryListGrid.transform) {
			Destroy (children.gameObject);
		}
		foreach (Transform children in SpecialStoryListGrid.transform) {
			Destroy (children.gameObject);
		}
		bool isNoOpenDrama = true;
		for (int i = 0; i < TDramaManager.instance.GetCurrentSituations().Length; i++) {
			int index_ = i;


			if (TDramaManager.instance.GetCurrentSituations () [i].is_purchased.Equals ("0") && TDramaManager.instance.GetCurrentSituations () [i].is_charge_item.Equals ("1")) {
				isNoOpenDrama = false;
			}
			TDramaManager.instance.GetCurrentSituations () [i].isOpen = isNoOpenDrama;

			if (TDramaManager.instance.GetCurrentSituations () [i].is_charge_item.Equals ("2")) {
				GameObject nodeSVL = (GameObject)Instantiate (SpecialVoiceListNode);
				nodeSVL.GetComponent<StoryListNode> ().SetData (index_, TDramaManager.instance.GetCurrentSituations () [i], resR);
				nodeSVL.transform.SetParent (SpecialStoryListGrid.transform);
				nodeSVL.GetComponent<RectTransform> ().localScale = new Vector3 (1, 1, 1);
			} else {
				GameObject node = (GameObject)Instantiate (StoryListNode); 
				node.GetComponent<StoryListNode> ().SetData (index_, TDramaManager.instance.GetCurrentSituations () [i], resR);
				node.transform.SetParent (StoryListGrid.transform);
				node.GetComponent<RectTransform> ().localScale = new Vector3 (1, 1, 1);
			}

		}

		Debug.Log ("SetStoryList 00 :: TDramaManager.instance.selectIndex :: " + TDramaManager.instance.selectIndex );


		GameObject nodeSSL = (GameObject)Instantiate (SpecialStoryListNode); 
		nodeSSL.transform.SetParent (SpecialStoryListGrid.transform);
		nodeSSL.GetComponent<RectTransform> ().localScale = new Vector3 (1, 1, 1);
		nodeSSL.GetComponent<SpecialStoryListNode> ().SetData (isNoOpenDrama);

		if (!PlayerPrefs.HasKey ("isFirst_" + TDramaManager.instance.selectedChara) && !TDramaManager.instance.isPurchaseing) {
			PlayerPrefs.SetInt ("isFirst_" + TDramaManager.instance.selectedChara, 1);
			Loading.instance.ViewLoadingChara ();
			PopupManager.instance.OpenLerpAlphaScale (StoryList, () => {
				//最初のリストをタップする
				foreach (Transform children in StoryListGrid.transform) {
					if (children.GetComponent<StoryListNode> ().selectIndex == 0) {
						Debug.Log ("SetStoryList 99 :: TDramaManager.instance.selectIndex :: " + TDramaManager.instance.selectIndex );
						children.GetComponent<StoryListNode> ().TappedThis ();
						break;
					}
				}
			});

		} else {

			bool isTapped = false;
			if (TDramaManager.instance.selectIndex > -1 && !TDramaManager.instance.isPurchaseing) {
				bool isSkip = false;
				foreach (Transform children in StoryListGrid.transform) {
					if (TDramaManager.instance.selectIndex + 1 == children.GetComponent<StoryListNode> ().selectIndex) {
						if (children.GetComponent<StoryListNode> ().situation.is_purchased.Equals ("1")) {
							isSkip = true;
						} else {
						}
						Debug.Log ("SetStoryList 01 :: TDramaManager.instance.selectIndex :: " + TDramaManager.instance.selectIndex );
						children.GetComponent<StoryListNode> ().TappedThis ();
						isTapped = true;
						StoryPopUP.SetActive (false);
						Debug.Log ("SetStoryList 02 :: TDramaManager.instance.selectIndex :: " + TDramaManager.instance.selectIndex );
						break;
					}
				}
				if (isSkip) {
					return;
				}

			}
			StoryPopUP.SetActive (false);
			PopupManager.instance.OpenLerpAlphaScale (StoryList, () => {
				if (TDramaManager.instance.selectIndex > -1 && !TDramaManager.instance.isPurchaseing && !isTapped) {
					foreach (Transform children in StoryListGrid.transform) {
						if (TDramaManager.instance.selectIndex + 1 == children.GetComponent<StoryListNode> ().selectIndex) {
							Debug.Log ("SetStoryList 03 :: TDramaManager.instance.selectIndex :: " + TDramaManager.instance.isPurchaseing );
							children.GetComponent<StoryListNode> ().TappedThis ();
							break;
						}
					}
					if (TDramaManager.instance.selectIndex == 5) {
						TDramaManager.instance.selectIndex = -1;
						ViewRenronexPopup ();
					}
				}
			});
            if(TDramaManager.instance.temp_selectIndex > -1){
                TDramaManager.instance.selectIndex = TDramaManager.instance.temp_selectIndex;
            }
			StartCoroutine ("delayIsPurchaseing");
		}
   

	}

	public IEnumerator delayIsPurchaseing(){
		float delay_ = 2f;
		yield return new WaitForSeconds(delay_);
		TDramaManager.instance.isPurchaseing = false;
	}

	public void ViewStoryList(){
		SetStoryList ();	
	}

	public void CloseStoryList(){
		GameObject.Find("VoicePlayer").GetComponent<AudioSource>().Stop();
		CampaginFinishPopup.SetActive (false);
		PopupManager.instance.CloseLerpAlphaScale(StoryList, () => {
			StoryList.SetActive(false);
			foreach (Transform children in StoryListGrid.transform) {
				Destroy(children.gameObject); 
			}
			foreach (Transform children in SpecialStoryListGrid.transform) {
				Destroy(children.gameObject); 
			}
		});
	}

	public void ViewAlbum(){
		PopupManager.instance.OpenLerpAlphaScale(Album, () => {
			Profile.SetActive (false);
		});
	}

	public void CloseAlbum(){
		PopupManager.instance.CloseLerpAlphaScale(Album, () => {
			Album.SetActive(false);
		});
	}

	public void ViewProfile(){

		Loading.instance.SetSimpleGauge (0f);
		Loading.instance.ViewLoading ();


		if (TDramaManager.instance.Assetes.ContainsKey ("profile_" + TDramaManager.instance.selectedChara)) {
			CharaProfileImage.sprite = TDramaManager.instance.Assetes ["profile_" + TDramaManager.instance.selectedChara].LoadAsset<Sprite> ("profile_" + TDramaManager.instance.selectedChara);
			Loading.instance.HiddenLoading ();
			PopupManager.instance.OpenLerpAlphaScale (Profile, () => {
			});
		} else {
			StartCoroutine ("DownLoadProfile");

		}
	}
	IEnumerator DownLoadProfile(){

		bool isDownLoad = true;
		assetBundleDownload.LoadAssetBundleSprite("profile_" + TDramaManager.instance.selectedChara, 1, (bool isSuccess, AssetBundle bundle ) => {
			isDownLoad = false;
			if(isSuccess) {
				TDramaManager.instance.Assetes.Add("profile_" + TDramaManager.instance.selectedChara, bundle);
				CharaProfileImage.sprite = bundle.LoadAsset<Sprite>("profile_" + TDramaManager.instance.selectedChara);
				Loading.instance.HiddenLoading();
				Debug.Log("DOWNLOADED");
				PopupManager.instance.OpenLerpAlphaScale(Profile, () => {
					Loading.instance.SetSimpleGauge (0f);
				});
			}else{
				Loading.instance.HiddenLoading();
				PopupManager.instance.ShowNetWorkErrDialog();
			}
		});
		Debug.Log ("DOWNLOADING");
		while (isDownLoad) {
			Debug.Log ("PROGRESS :: " + assetBundleDownload.progress);
			Loading.instance.SetSimpleGauge (assetBundleDownload.progress);
			yield return 0;
		}
		yield return 0;
	}

	public void CloseProfile(){
		PopupManager.instance.CloseLerpAlphaScale(Profile, () => {
			Profile.SetActive(false);
		});
	}

	public void ViewCharaTop(string dramaId){
		Loading.instance.SetSimpleGauge (0f);
		Loading.instance.ViewLoading ();
		TDramaManager.instance.selectedChara = dramaId;
		foreach (Transform children in StoryListGrid.transform) {
			Destroy(children.gameObject); 
		}
		foreach (Transform children in SpecialStoryListGrid.transform) {
			Destroy(children.gameObject); 
		}
		if (TDramaManager.instance.Assetes.ContainsKey ("charatop_" + dramaId)) {
			CharaTopImage.sprite = TDramaManager.instance.Assetes ["charatop_" + dramaId].LoadAsset<Sprite> ("charatop_" + dramaId);
			Loading.instance.HiddenLoading ();
			PopupManager.instance.OpenLerpAlphaScale (CharaTop, () => {
			});
		} else {
			StartCoroutine (DownLoadCharaTop (dramaId));

		}
	}
	IEnumerator DownLoadCharaTop(string dramaId){
		bool isDownLoad = true;
		if(assetBundleDownload == null) {
			assetBundleDownload = gameObject.AddComponent< CachingLoadAssetBundle>();
		}
		assetBundleDownload.LoadAssetBundleSprite("charatop_" + dramaId, 1, (bool isSuccess, AssetBundle bundle ) => {
			isDownLoad = false;
			if(isSuccess) {
				TDramaManager.instance.Assetes.Add("charatop_" + dramaId, bundle);
				CharaTopImage.sprite = bundle.LoadAsset<Sprite>("charatop_" + dramaId);
				Loading.instance.HiddenLoading();

				PopupManager.instance.OpenLerpAlphaScale(CharaTop, () => {
					Loading.instance.SetSimpleGauge (0f);
				});
			}else{
				Loading.instance.HiddenLoading();
				PopupManager.instance.ShowNetWorkErrDialog();
			}
		});
		Debug.Log ("DOWNLOADING");
		while (isDownLoad) {
			Loading.instance.SetSimpleGauge (assetBundleDownload.progress);
			yield return 0;
		}
		yield return 0;
	}

	public void CloseCharaTop(){
		PopupManager.instance.CloseLerpAlphaScale(CharaTop, () => {
			CharaTop.SetActive(false);
		});
	}


	public void ViewSettingPopup(){
		PopupManager.instance.OpenLerpAlphaScale(SettingPopup, () => {
		});
	}

	public void CloseSettingPopup(){
		PopupManager.instance.CloseLerpAlphaScale(SettingPopup, () => {
			SettingPopup.SetActive(false);
		});
	}
	public void restore(){
		Debug.Log ("restorePurchases");

		Loading.instance.ViewLoading ();
		FindObjectOfType<NativeReciver>().RequestRestore((bool isSuccess) => {
			if(isSuccess) {
				Loading.instance.HiddenLoading();

				PopupManager.instance.ShowAlert("リストア", "リストアを完了しました。再起動してください。", "OK",(bool isSuccess2) => {
					AppUtil.LoadLevel("Splash");
				});
			
			}else{
				Loading.instance.HiddenLoading();

				PopupManager.instance.ShowAlert("リストア", "リストアに失敗しました。", "OK",(bool isSuccess2) => {
				});
				
			}
		},(bool isSuccess,string SKU, string orderId, string signature, string receipt, string json_data ) => {
			//回復
			if (isSuccess) {
				Debug.Log ("restore isSuccess");
				OnRestoreComplate (SKU);
			}
		});

	}

	void OnRestoreComplate(string SKU)
	{
		Debug.Log ("OnRestoreComplate ::" + SKU);

		TProduct product = FindObjectOfType<NativeReciver>().GetProductByIdentity(SKU);
		Debug.Log ("OnRestoreComplate ::" + product.product_id);
		if (tPaymentAPI == null) {
			tPaymentAPI = gameObject.AddComponent< Api.TPaymentAPI>();
		}
		tPaymentAPI.SendPayment(product.product_id, SKU, string.Empty, string.Empty, string.Empty, string.Empty, (bool isSuccess2, PaymentStatus paymentStatus) => {
			if(isSuccess2) {

			}
		});
	}


	public void TappedTop(){
		BgmPlayer.instance.SetBGM ("Top");
		SwitchPopUP (1);
	}
	public void TappedAlbum(){
		BgmPlayer.instance.SetBGM ("Top");
		SwitchPopUP (6);
	}
	public void TappedStory(){
		BgmPlayer.instance.SetBGM ("Story");
		SwitchPopUP (5);
	}


	public void TappedProlouge(){
		BgmPlayer.instance.SetBGM ("Story");
		TSituation situation_ = TDramaManager.instance.GetCurrentSituation();
		if (situation_.with_story.Equals("1")) {
			SwitchPopUP (4);
		} else {
			SwitchPopUP (5);
		}

	}
	public void TappedStroyList(){
		BgmPlayer.instance.SetBGM ("Top");
		SwitchPopUP (3);
	}


	public void TappedStroyListForPro(){
		BgmPlayer.instance.SetBGM ("Top");
		SwitchPopUP (7);
	}

	public void TappedStroyListForPro2(){
		BgmPlayer.instance.SetBGM ("Top");
		SwitchPopUP (8);
	}

	public void TappedStart(){
		BgmPlayer.instance.SetBGM ("Top");
		SwitchPopUP (2);
		if(TDramaManager.instance.get() != null) {
			dramas = TDramaManager.instance.get();
			SetScroll ();
		}else{
			if (tDramaAPI == null) {
				tDramaAPI = gameObject.AddComponent<Api.TDramaAPI> ();
		    }
			tDramaAPI.RequestAll ((bool isSuccess, TDrama[] dramas_) => {
				if (isSuccess) {
					dramas = dramas_;
					TDramaManager.instance.Set (dramas);
					SetScroll ();
				} else {
					PopupManager.instance.ShowNetWorkErrDialog ();
				}
			});
		}
	}

	private void SwitchPopUP(int popUpId){
		if (StoryDetailPopUp != null) {
			StoryDetailPopUp.SetActive (false);
		}
		if (DramaListPopUP != null) {
			DramaListPopUP.SetActive (false);
		}
		StoryListPopUP.SetActive (false);
		StoryPopUP.SetActive (false);
		AlbumPopUP.SetActive (false);

		//TopPopUP
		if (popUpId == 1) {
			TopPopUP.SetActive (true);
		}
		//DramaListPopUP
		if (popUpId == 2) {
			DramaListPopUP.SetActive (true);

			if (!PlayerPrefs.HasKey ("Tuto1Popup")) {
				PopupManager.instance.ViewTuto1Popup ();
				PlayerPrefs.SetString ("Tuto1Popup", "1");
			}

		}
		//StoryListPopUP
		if (popUpId == 3) {
			StoryListPopUP.SetActive (true);
			if (PlayerPrefs.GetInt ("situation") == 1) {
				StoryDetailPopUp.SetActive (false);
			}
			if (PlayerPrefs.GetInt ("album") == 1 && situation != null) {
				Debug.Log ("アルバムスイッチきてる");
				if (situation.is_purchased.Equals ("1") || situation.product_id.Equals ("0")) {
					FindObjectOfType<Album> ().TappedSinglePlay (situation, voice.assete_bundle);
				}
			}

			if (!PlayerPrefs.HasKey ("Tuto2Popup_" + TDramaManager.instance.GetCurrent ().drama_id)) {
				PopupManager.instance.ViewTuto2Popup ();
				PlayerPrefs.SetString ("Tuto2Popup_" + TDramaManager.instance.GetCurrent ().drama_id, "1");
			}
		}
		//ProlougePopUP
		if (popUpId == 4) {
			ProlougePopUP.SetActive (true);
		}
		//StoryPopUP
		if (popUpId == 5) {
			PopupManager.instance.OpenLerpAlphaScale(StoryPopUP, () => {
				ProlougePopUP.SetActive(false);
			});
		}
		//Album
		if (popUpId == 6) {
			AlbumPopUP.SetActive (true);
			PlayerPrefs.SetInt ("album", 1);
		}
		if (popUpId == 7) {
			StoryListPopUP.SetActive (true);
		}
		if (popUpId == 8) {
			StoryListPopUP.SetActive (true);
			StoryDetailPopUp.SetActive (false);
			if (!PlayerPrefs.HasKey ("Tuto2Popup_" + TDramaManager.instance.GetCurrent ().drama_id)) {
				PopupManager.instance.ViewTuto2Popup ();
				PlayerPrefs.SetString ("Tuto2Popup_" + TDramaManager.instance.GetCurrent ().drama_id, "1");
			}
		}
	}
		

	void Start(){
		int index = Random.Range (0,3);
		Debug.Log("index :: " + index);
		VoicePlayer.GetComponent<AudioSource>().clip = StartVoices [index];
		VoicePlayer.GetComponent<AudioSource>().volume = PlayerPrefs.GetFloat("voice");
		VoicePlayer.GetComponent<AudioSource>().Play ();

		resR = gameObject.AddComponent< Api.ResRequest>();
		tDramaAPI = gameObject.AddComponent<Api.TDramaAPI> ();
		tPaymentAPI = gameObject.AddComponent<Api.TPaymentAPI> ();
		tBannerAPI = gameObject.AddComponent<Api.TBannerAPI> ();
		tStoryAPI = gameObject.AddComponent< Api.TStoryAPI>();
		assetBundleDownload = gameObject.AddComponent< CachingLoadAssetBundle>();
		if (Me.instance.is_present_banner.Equals ("1")) {
			PresentBanner.SetActive (true);
		} else {
			PresentBanner.SetActive (false);
		}
		SwitchPopUP(1);

	}

	void SetBanner(){
		tBannerAPI.RequestAll((bool isSuccess, TBanner[] banners ) => {
			if(isSuccess) {
				if(banners.Length > 0){
					GameObject node = (GameObject)Instantiate(CampaignBanner);
					node.GetComponent<CampaignBannerNode>().SetData(0,banners[0],resR);
					node.transform.SetParent(Grid.transform);
					RectTransform rect = node.GetComponent<RectTransform>();
					rect.localScale = new Vector3(1,1,1);
				}
			}else{
				PopupManager.instance.ShowNetWorkErrDialog();
			}
		});

	}

	void SetScroll(){

		foreach (Transform children in Grid.transform) {
			Destroy(children.gameObject); 
		}
		for (int i = 0; i < dramas.Length; i++) {
			int index_ = i;
			GameObject node = (GameObject)Instantiate(DramaList); 
			node.GetComponent<DramaNode>().SetData( index_, dramas[i] , resR);
			node.transform.SetParent(Grid.transform);
			RectTransform rect = node.GetComponent<RectTransform>();
			rect.localScale = new Vector3(1,1,1);
		}
		SetBanner ();
	}

	void Update () {
	}
}
