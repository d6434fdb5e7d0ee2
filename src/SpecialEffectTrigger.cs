/*
 * Activates a set of SpecialEffectEnemy objects while the player is inside this trigger and stops
 * them on exit, and can also play a looping music clip. Enter and exit both do nothing unless
 * specialEnemy is assigned.
 */
using UnityEngine;

public class SpecialEffectTrigger: MonoBehaviour
{
	public SpecialEffectEnemy specialEnemy;
	public SpecialEffectEnemy[] moreSpecialEnemies;
	public AudioClip clipToPlay;
	private AudioSource musicSource;
	
	private void Start ()
	{
	}
	
	private void OnTriggerEnter (Collider other)
	{
		if (other.gameObject.CompareTag ("Player") && specialEnemy) {
			specialEnemy.Init(other.gameObject.transform);
			for (int i = 0; i < moreSpecialEnemies.Length; i++) {
				moreSpecialEnemies[i].Init(other.gameObject.transform);
			}
			CheckForAudio();
		}
	}
	
	private void OnTriggerExit (Collider other)
	{
		if (other.gameObject.CompareTag ("Player") && specialEnemy) {
			specialEnemy.Stop();
			for (int i = 0; i < moreSpecialEnemies.Length; i++) {
				moreSpecialEnemies[i].Stop();
			}
			if(musicSource != null) {
				// Stopping rather than destroying keeps the source for reuse on the next entry.
				musicSource.Stop();
			}
		}
	}
	
	private void CheckForAudio() {
		if(clipToPlay != null) {
			if(musicSource == null) {
				// The AudioSource is created once on the main camera, at the stored music volume,
				// and reused on later entries.
				musicSource = GetAudioSource(clipToPlay, Controller.GetMusicValue());
			}
			musicSource.Play();
		}
	}
	
	private AudioSource GetAudioSource(AudioClip clip,float volume=.75f){
	AudioSource audioSource = Camera.main.gameObject.AddComponent<AudioSource>();
	audioSource.clip = clip;
	audioSource.playOnAwake = false;
	audioSource.rolloffMode = AudioRolloffMode.Linear;
	audioSource.loop = true;
	audioSource.volume = volume;
	return audioSource;
	}
}
