/*
 * Drama cell: its animation is paused until the thumbnail for drama_id loads, then resumes after
 * index/5 seconds. A tap makes this drama current and opens its story list.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class DramaNode : MonoBehaviour {

	TDrama drama;
	public GameObject MiniLoading;
	
	public void SetData(int index, TDrama drama_, Api.ResRequest resR){
		gameObject.GetComponent<Animator>().speed = 0f;
		drama = drama_;
		resR.GetThumbnailImage("top_banner/top_banner_" + drama.drama_id + ".png", new Api.ResRequest.CallBackSprite((isSuccess2, sp) =>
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
	
	/// <summary>
	/// SetCurrent must come first, because the story list reads the current drama.
	/// </summary>
	public void TappedThis(){
		TDramaManager.instance.SetCurrent(drama);
		
		GameObject.FindObjectOfType<TopSceneController>().TappedStroyList();
	}
	

	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
	}
}
