using UnityEngine;

/// <summary>
/// Plays the sound effects and the background tracks set on it in the scene, by index.
/// </summary>
public class SoundManager : MonoBehaviour
{
	public enum SFX
	{
		COINS_ADDITION = 6,
	}

	public AudioSource[] mSfxSounds;
	public AudioSource[] mBGSounds;

	public void playSfx(int index)
	{
		if (PreferenceManager.isSoundEnabled)
		{
			mSfxSounds[index].Play();
		}
	}

	public void playBG(int index)
	{
		stopBGSound();
		mBGSounds[index].Play();
	}

	public void stopBGSound()
	{
		for (int i = 0; i < mBGSounds.Length; i++)
		{
			mBGSounds[i].Stop();
		}
	}
}
