/*
 * Binds the BGM and voice sliders to the "bgm" and "voice" PlayerPrefs keys.
 */
using UnityEngine;
using UnityEngine.UI;

public class Setting : MonoBehaviour {

	public Slider BGMSlider;
	public Slider VOICESlider;

	// Use this for initialization
	void Start () {
		BGMSlider.value = PlayerPrefs.GetFloat("bgm");
		VOICESlider.value = PlayerPrefs.GetFloat("voice");
	}

	public void UpdateBgmVolume(){
		PlayerPrefs.SetFloat("bgm",BGMSlider.value);
		// BGM changes apply at once to BgmPlayer's AudioSource; voice changes only take effect
		// when a clip next reads the key.
		FindObjectOfType<BgmPlayer>().GetComponent<AudioSource>().volume = BGMSlider.value;
	}

	public void UpdateVoiceVolume(){
		PlayerPrefs.SetFloat("voice",VOICESlider.value);
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
