// Stand-in for the asset-store SoundManager: plays effects through the engine stand-in's audio.
using System;
using UnityEngine;

public enum SoundDuckingSetting { DoNotDuck }

public static class SoundManager
{
	private static readonly float volumeSFX = 1;

	public static float GetVolumeSFX() => volumeSFX;

	/// <summary>Plays the clip at the location; looping, delay, pitch and ducking have no device to act on.</summary>
	public static void PlaySFX(AudioClip clip, bool looping, float delay, float volume, float pitch, Vector3 location, Action<AudioClip> runOnEndFunction, SoundDuckingSetting duckingSetting, float duckVolume, float unduckTime)
	{
		AudioSource.PlayClipAtPoint(clip, location);
	}
}
