/*
 * Fades an audio source out frame by frame in a coroutine, then loads the named level.
 */
using UnityEngine;
using System.Collections;

public class AudioFadeOut : MonoBehaviour {

	private AudioSource audioSource;
	private string level;

	public void FadeOutMusicAndChangeScene(AudioSource audioS, string Level)
	{
		audioSource = audioS;
		level = Level;

		StartCoroutine(FadeMusic());
	}

	private IEnumerator FadeMusic()
	{
		// Lerp only nears zero, so the loop exits under 0.1 before volume is zeroed.
		while (audioSource.volume > 0.1f)
		{
			audioSource.volume = Mathf.Lerp(audioSource.volume, 0, Time.deltaTime * 10);
			yield return 0;
		}
		
		audioSource.volume = 0;
		Application.LoadLevel(level);
	}
}
