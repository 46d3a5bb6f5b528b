/*
 * Keeps one persistent background-music player that switches its AudioSource between a title clip
 * and per-character prologue and story clips. A request starts FadeOut by name. When a different
 * clip is asked for, FadeOut lowers the volume and calls SetBGMClipPlay, which picks the clip,
 * starts it at zero and runs FadeIn up to the saved bgm volume. FadeIn and FadeOut stop each other
 * by name, so only one fade runs at a time. Volumes come from PlayerPrefs, seeded on first run.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BgmPlayer : MonoBehaviour
{
	public static BgmPlayer instance;
	public AudioClip Top;
	public AudioClip Story;
	public AudioClip[] Prolouges;
	public AudioClip[] Storys;
	
	string LastLoadedLevel = string.Empty;
	
	/// <summary>
	/// Name of the last requested sound, used to recognise a repeat request.
	/// </summary>
	string DuplicateFile = string.Empty;

	private CachingLoadAssetBundle cachingLoadAssetBundle;
	
	/// <summary>
	/// The first instance keeps itself across scene loads; any copy that a later scene brings in
	/// destroys itself.
	/// </summary>
	void Awake ()
	{
		if (instance == null) {
			instance = this;
			DontDestroyOnLoad (gameObject);
			Init ();
		} else {
			Destroy (gameObject);
		}
	}

	/// <summary>
	/// Defaults are written only when a key is missing, so volumes the player has changed survive
	/// restarts.
	/// </summary>
	public void Init()
	{

		if (cachingLoadAssetBundle == null) {

			cachingLoadAssetBundle = gameObject.AddComponent<CachingLoadAssetBundle> ();

		}

		if (!PlayerPrefs.HasKey ("bgm"))
		{
			PlayerPrefs.SetFloat("bgm", 0.11f);
		}
		
		if (!PlayerPrefs.HasKey ("voice")) {
			PlayerPrefs.SetFloat("voice", 0.86f);
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
	}

	public void SetBGM (string bgm)
	{
		SetBGMClip(bgm);
	}

	public void SetBGMOnSameScene (string fileName)
	{
		if(fileName != null)
		{
			SetBGMClip(fileName);
		}
	}

	public void SetBGMNUll ()
	{
		AudioSource source = this.gameObject.GetComponent<AudioSource> ();
		
		source.clip = null;
		
		source.Stop ();
		
	}

	public void SetBGMStory (string soundFile)
	{
		SetBGMClipPlay (soundFile);
	}

	void SetBGMClip (string soundFile)
	{
		// Started by name so that FadeIn can stop it with StopCoroutine("FadeOut").
		StartCoroutine ("FadeOut",soundFile);
	}

	public void StopBgm ()
	{
		AudioSource source = this.gameObject.GetComponent<AudioSource> ();
		source.Stop ();

	}

	/// <summary>
	/// Mutes without stopping playback, unlike StopBgm; restartBgm restores the saved volume.
	/// </summary>
	public void stopBgm ()
	{
		this.gameObject.GetComponent<AudioSource> ().volume = 0;
	}

	public void restartBgm ()
	{
		this.gameObject.GetComponent<AudioSource> ().volume = PlayerPrefs.GetFloat ("bgm");
	}
	
	/// <summary>
	/// Story and Prolouge index their arrays by selectedChara read as an integer, so "2" selects
	/// the third clip; any other name plays Top. A clip whose asset name already equals soundFile
	/// is left playing untouched.
	/// </summary>
	void SetBGMClipPlay (string soundFile)
	{
		AudioSource source = this.gameObject.GetComponent<AudioSource> ();
				
		// The same name as the last request restarts only a stopped clip, and fades a playing one
		// back in after FadeOut; a null clip clears the memory so the next call loads again.
		if(soundFile.Equals(DuplicateFile))
		{
			if(source.clip != null)
			{
				if(!source.isPlaying)
				{
					source.volume = 0;
					
					source.Play ();
				}
				
				StartCoroutine ("FadeIn");
			}
			else
			{
				DuplicateFile = string.Empty;
			}
		}
		else
		{
			DuplicateFile = soundFile;
			
			if (source.clip != null) {
				if (source.clip.name.CompareTo(soundFile) != 0) {
					
					if(soundFile.Equals("Story"))
					{
						source.clip = Storys[int.Parse(TDramaManager.instance.selectedChara)];

					}
					else if(soundFile.Equals("Prolouge"))
					{
						source.clip = Prolouges[int.Parse(TDramaManager.instance.selectedChara)];
					}
					else
					{
						source.clip = Top;
					}

					source.volume = 0;
					
					source.Play ();
					
					StartCoroutine ("FadeIn");
				}
			} else {
				
				if(soundFile.Equals("Story"))
				{
					source.clip = Storys[int.Parse(TDramaManager.instance.selectedChara)];
				}
				else if(soundFile.Equals("Prolouge"))
				{
					source.clip = Prolouges[int.Parse(TDramaManager.instance.selectedChara)];
				}
				else
				{
					source.clip = Top;
				}

				source.volume = 0;
				
				source.Play ();

				StartCoroutine ("FadeIn");
			}
		}
	}

	/// <summary>
	/// Ramps from 0 toward the bgm value in 0.05-second steps over 0.3 seconds. For a target of
	/// 0.11 it reaches 0.11 at t = 0.3 after seven steps. It does nothing if the current volume is
	/// already at or above the target.
	/// </summary>
	IEnumerator FadeIn ()
	{
		StopCoroutine ("FadeOut");
		float duration = 0.3f;
		float time = 0;
		
		float wait = 0.05f;

		float Volume = gameObject.GetComponent<AudioSource> ().volume;

		while (Volume < PlayerPrefs.GetFloat ("bgm"))
		{
			Volume = Mathf.Lerp (0f, PlayerPrefs.GetFloat ("bgm"), time / duration);

			gameObject.GetComponent<AudioSource> ().volume = Volume;

			yield return new WaitForSeconds (wait);
			
			time += wait;
		}

	}
	
	/// <summary>
	/// The factor time/0.8 grows by 0.25 per 0.2-second step. Starting at 0.11 the volume goes
	/// 0.11, 0.0825, 0.041, 0.010, 0, so it reaches silence on the fifth step. When the current
	/// clip already has the requested name, nothing is played.
	/// </summary>
	IEnumerator FadeOut (string soundFile)
	{
		StopCoroutine ("FadeIn");
		
		float time = 0;

		float wait = 0.2f;

		float Volume = gameObject.GetComponent<AudioSource>().volume;

		if(gameObject.GetComponent<AudioSource>().clip != null)
		{
			if(gameObject.GetComponent<AudioSource>().clip.name.CompareTo(soundFile) != 0)
			{
				while(Volume>0)
				{
					Volume = Mathf.Lerp(Volume, 0, time / 0.8f);
					
					gameObject.GetComponent<AudioSource>().volume = Volume;
					
					yield return new WaitForSeconds (wait);
					
					time += wait;
				}
				
				SetBGMClipPlay(soundFile);

			}
		}
		else
		{
			SetBGMClipPlay(soundFile);
		}
	}
	
	public void FadeOutBGM (float duration)
	{
		StartCoroutine ("FadeOutBGMManager",duration);
	}
	
	IEnumerator FadeOutBGMManager (float duration)
	{
		
		float time = 0;
		
		float wait = 0.2f;
		
		float firstVolume = gameObject.GetComponent<AudioSource>().volume;
		
		// Linear fade over duration in 0.2s steps, ending at 0.
		while(duration > time)
		{
			gameObject.GetComponent<AudioSource>().volume = Mathf.Lerp(firstVolume, 0, time / duration);
						
			yield return new WaitForSeconds (wait);
			
			time += wait;
		}
		// The loop stops before time/duration reaches 1, so the volume is set to zero here; a
		// duration of zero or less goes straight to this line.
		gameObject.GetComponent<AudioSource>().volume = 0;
	}
}
