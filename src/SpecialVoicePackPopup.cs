using UnityEngine;
using UnityEngine.UI;

public class SpecialVoicePackPopup : MonoBehaviour {

	public Text StoryTitile;

	public void SetData(string title)
	{
		// The title is shown wrapped in Japanese corner brackets.
		StoryTitile.text = "『" + title + "』";
	}

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
