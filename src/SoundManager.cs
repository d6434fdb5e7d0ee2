/*
 * Plays the game's sounds through one shared effects source, a separate looping source for
 * drinking and an assigned music source. Effect volume is read from Controller's SFX value each
 * time a sound starts. ApplyVolume passes the SFX value to AdjustVolume listeners and sets the
 * music volume.
 */
using System;
using UnityEngine;

public class SoundManager : MonoBehaviour
{
	public event Action<float> AdjustVolume;

	public AudioClip bookClip;
	public AudioClip cubBornClip;
	public AudioClip callClip;
	public AudioClip clanFoundClip;
	public AudioClip drinkClip;
	public AudioClip eatClip;
	public AudioClip foodEatenClip;
	public AudioClip invincibilityClip;
	public AudioSource musicSource;

	/// <summary>
	/// Effects share this one source, so starting an effect cuts off any effect still playing.
	/// </summary>
	AudioSource effectsSource;
	AudioSource drinkSource;

	void Awake()
	{
		effectsSource = gameObject.AddComponent<AudioSource>();
		effectsSource.playOnAwake = false;
		drinkSource = gameObject.AddComponent<AudioSource>();
		drinkSource.playOnAwake = false;
		drinkSource.loop = true;
		// The clip is copied once here, so a later change to drinkClip does not reach the source.
		drinkSource.clip = drinkClip;
	}

	void Start()
	{
		musicSource.volume = Controller.GetMusicValue();
	}

	public void ApplyVolume()
	{
		if (AdjustVolume != null)
		{
			AdjustVolume(Controller.GetSFXValue());
		}
		musicSource.volume = Controller.GetMusicValue();
	}

	public void AdjustBackgroundVolume(float volume)
	{
		musicSource.volume = volume;
	}

	public void PlayBookSound()
	{
		PlayEffect(bookClip);
	}

	public void PlayCubBornSound()
	{
		PlayEffect(cubBornClip);
	}

	public void PlayCallSound()
	{
		PlayEffect(callClip);
	}

	public void PlayClanFoundSound()
	{
		PlayEffect(clanFoundClip);
	}

	public void PlayDrinkSound()
	{
		// Volume is read only when a sound starts, so ApplyVolume does not change a drink or
		// effect already playing.
		drinkSource.volume = Controller.GetSFXValue();
		drinkSource.Play();
	}

	public void StopDrinkSound()
	{
		drinkSource.Stop();
	}

	public void PlayEatSound()
	{
		PlayEffect(eatClip);
	}

	public void PlayFoodEatenSound()
	{
		PlayEffect(foodEatenClip);
	}

	public void PlayInvincibilitySound()
	{
		PlayEffect(invincibilityClip);
	}

	void PlayEffect(AudioClip clip)
	{
		effectsSource.clip = clip;
		effectsSource.volume = Controller.GetSFXValue();
		effectsSource.Play();
	}
}
