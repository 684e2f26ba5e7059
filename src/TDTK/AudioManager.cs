/*
 * The sound settings (music and sound effects on/off and their volumes), kept in PlayerPrefs so
 * they last between runs, and the calls that play the game's sounds. This build has no sound
 * device (the Unity stand-in has no audio output), so those calls have nothing to play.
 */
using UnityEngine;

namespace TDTK {
	public class AudioManager {
		private const float defaultVolume=1f;	//chosen: full volume until the player sets one
		
		public static bool GetMusic(){ return PlayerPrefs.GetInt("AudioMusic", 1)==1; }
		public static void SetMusic(bool flag){ PlayerPrefs.SetInt("AudioMusic", flag ? 1 : 0); }
		public static bool GetSFX(){ return PlayerPrefs.GetInt("AudioSFX", 1)==1; }
		public static void SetSFX(bool flag){ PlayerPrefs.SetInt("AudioSFX", flag ? 1 : 0); }
		
		public static float GetMusicVolume(){ return PlayerPrefs.GetFloat("AudioMusicVolume", defaultVolume); }
		public static void SetMusicVolume(float value){ PlayerPrefs.SetFloat("AudioMusicVolume", Mathf.Clamp(value, 0, 1)); }
		public static float GetSFXVolume(){ return PlayerPrefs.GetFloat("AudioSFXVolume", defaultVolume); }
		public static void SetSFXVolume(float value){ PlayerPrefs.SetFloat("AudioSFXVolume", Mathf.Clamp(value, 0, 1)); }
		
		public static void PlaySound(AudioClip clip){}
		public static void OnGainGold(){}
		public static void OnGameStart(){}
	}
}
