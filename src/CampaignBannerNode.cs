/*
 * Banner cell: its animation stays paused until the banner image arrives. TappedThis opens the
 * banner's Android URL with the device id as query string.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class CampaignBannerNode : MonoBehaviour {

	TBanner banner;
	public GameObject MiniLoading;

	public void SetData(int index, TBanner banner_, Api.ResRequest resR){
		// Paused here and resumed in startAnime, so banners appear in a stagger of 0.2 seconds per
		// index.
		gameObject.GetComponent<Animator>().speed = 0f;
		banner = banner_;
		resR.GetThumbnailImage("top_banner/" + banner.image_url, new Api.ResRequest.CallBackSprite((isSuccess2, sp) =>
		{
			if (isSuccess2){
				
				gameObject.GetComponent<Image>().sprite = sp;
				
				MiniLoading.SetActive(false);

				StartCoroutine(startAnime(index));

			}else{
				Debug.Log("読み込み失敗");
			}
		}));
	}
	
	public IEnumerator startAnime(int index){
		
		float deley = (float)index / 5f;
		yield return new WaitForSeconds(deley);
		
		gameObject.GetComponent<Animator>().speed = 1.0f;
		
		yield return null;
	}
	
	public void TappedThis(){
		string uuId = Me.instance.getUuId();
		
		Debug.Log(banner.url_android);
		Debug.Log(banner.url_android + "?" + uuId);

		// The id is appended after "?", so url_android must not already carry a query string.
		Application.OpenURL(banner.url_android + "?" + uuId);

		Debug.Log(banner.url_android + "?" + uuId);
	}

	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
	}
}
