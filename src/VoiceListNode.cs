/*
 * Shows one row of a voice list. SetData stores a situation and its voice and sets the title,
 * either the voice words with line breaks removed or a masked placeholder. TappedThis sends
 * playback to the scene's Album.
 */
using UnityEngine;
using UnityEngine.UI;

public class VoiceListNode : MonoBehaviour {

	public Image PlayButton;
	public Sprite PlayImage;
	public Sprite StopImage;
	public Text Title;
	private TSituation	situation;
	private TProductVoice voice;

	public void IsPlay(bool is_play)
	{
		if (is_play) {
			PlayButton.sprite = StopImage;
		}
		else{
			PlayButton.sprite = PlayImage;
		}
	}

	public void TappedThis()
	{
		// A charge item of type 2 that has not been opened ignores taps. Otherwise it plays only
		// when purchased or when product_id is 0.
		if (situation.is_charge_item.Equals ("2") && !situation.isOpen) {
			return;
		}

		if (situation.is_purchased.Equals("1") || (situation.product_id.Equals("0"))) {
			Object.FindObjectOfType<Album>().TappedSinglePlay (this.situation, voice.assete_bundle);
		}
	}

	public void SetData(TSituation situation_, TProductVoice voice_)
	{
		situation = situation_;
		voice = voice_;

		// The words show when purchased, when is_charge_item is 0, or once opened; every other
		// case shows the placeholder.
		if(situation.is_purchased.Equals("1") || situation.is_charge_item.Equals ("0"))
		{
			Title.text = voice.words.Replace("\n", string.Empty);
		}
		else
		{
			if (situation.isOpen)
			{
				Title.text = voice.words.Replace("\n", string.Empty);
			}
			else
			{
				Title.text = "??????";
			}
		}

		// The row's object name becomes the bundle name it plays.
		this.gameObject.name = voice.assete_bundle;
	}

	// Use this for initialization
	void Start ()
	{
	
	}

	// Update is called once per frame
	void Update ()
	{
	
	}
}
