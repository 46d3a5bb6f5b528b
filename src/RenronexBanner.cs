using UnityEngine;

public class RenronexBanner : MonoBehaviour {
		
	public void Tapped(){
		Application.OpenURL("https://link.example/banner");
	}
	
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
	}
}
