using UnityEngine;

public static class TM_AudioManager {

	/// <summary>
	/// Plays the clip once on the source.
	/// </summary>
	public static void PlayClip(AudioClip clip, AudioSource source)
	{
		source.PlayOneShot(clip);
	}
}
