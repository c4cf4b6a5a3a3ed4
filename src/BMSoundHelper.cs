/*
 * Plays the game's sounds. The speaker is a device and is not rebuilt: what would play is reported
 * through Debug.Log. A looping sound is music and follows EnableBGM; the rest follow EnableSFX.
 * Both switches are saved.
 */
using UnityEngine;

public static class BMSoundHelper
{
	private const string SFX_KEY = "SOUND_SFX";
	private const string BGM_KEY = "SOUND_BGM";

	public static bool EnableSFX
	{
		get { return PlayerPrefs.GetInt(SFX_KEY, 1) == 1; }
		set
		{
			PlayerPrefs.SetInt(SFX_KEY, value ? 1 : 0);
			PlayerPrefs.Save();
		}
	}

	/// <summary>
	/// Turning music off stops what is playing.
	/// </summary>
	public static bool EnableBGM
	{
		get { return PlayerPrefs.GetInt(BGM_KEY, 1) == 1; }
		set
		{
			PlayerPrefs.SetInt(BGM_KEY, value ? 1 : 0);
			PlayerPrefs.Save();
			if(!value)
			{
				Debug.Log("sound: music stopped");
			}
		}
	}

	public static void Play(string name, bool loop = false, float volume = 1f)
	{
		if(loop ? EnableBGM : EnableSFX)
		{
			Debug.Log(string.Format("sound: {0}{1}", name, loop ? " (music)" : string.Empty));
		}
	}
}
