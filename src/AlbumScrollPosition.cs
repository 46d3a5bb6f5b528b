/*
 * Each time the list is enabled, it is scrolled back to the top, since a vertical normalized
 * position of 1 is the upper edge.
 */
using UnityEngine;
using UnityEngine.UI;

public class AlbumScrollPosition : MonoBehaviour {

	public float[] charactor01_pos;

	void OnEnable(){
		Debug.Log("AlbumScrollPosition OnEnable");
		gameObject.GetComponent<ScrollRect>().verticalNormalizedPosition = 1;
	}
	
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
	}
}
