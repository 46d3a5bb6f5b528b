/*
 * Keeps one sound-effect player across scenes; every play call first sets its AudioSource volume
 * from the effect preference.
 */
using UnityEngine;

public class SoundEffectPlayer : MonoBehaviour
{
	public static SoundEffectPlayer Instance;

	private AudioSource As;

	public AudioClip Ok;
	public AudioClip Cancel;

	void Awake ()
	{
		if (Instance == null) {
			Instance = this;
			DontDestroyOnLoad (gameObject);
			Init ();
		} else {
			Destroy (gameObject);
		}
	}

	public void Init ()
	{
		As = gameObject.GetComponent<AudioSource> ();

		// Seeded only on first run, so a saved effect volume is kept.
		if (!PlayerPrefs.HasKey ("effect"))
		{
			PlayerPrefs.SetFloat("effect", 0.25f);
		}
	}

	public void PlayEffect (AudioClip clip)
	{
		if (clip != null) {
			As.volume =  PlayerPrefs.GetFloat("effect");
			
			As.loop = false;
			
			// PlayOneShot lets effects overlap, but the volume set above also changes a looping
			// clip already playing on this source.
			As.PlayOneShot (clip);
		}
	}
	
	public void PlayEffectLoop (AudioClip clip)
	{
		if (clip != null) {
			As.volume =  PlayerPrefs.GetFloat("effect");
			
			As.loop = true;
			
			As.clip = clip;
			
			As.Play ();
		}
	}
	
	public void StopEffect ()
	{
		As.Stop ();
	}

	public void PlayOk()
	{
		PlayEffect (Ok);
	}

	public void PlayCancel()
	{
		PlayEffect (Cancel);
	}
}
