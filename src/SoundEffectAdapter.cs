/*
 * Forwards OK and cancel sounds to the shared SoundEffectPlayer, doing nothing when none exists.
 */
using UnityEngine;

public class SoundEffectAdapter : MonoBehaviour
{
	public void PlayOk ()
	{
		if (SoundEffectPlayer.Instance != null) {
			SoundEffectPlayer.Instance.PlayOk ();
		}
	}

	public void PlayCancel ()
	{
		if (SoundEffectPlayer.Instance != null) {
			SoundEffectPlayer.Instance.PlayCancel ();
		}
	}
}
