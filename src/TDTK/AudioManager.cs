/*
 * The game's music and sound effects, and their settings (music and sound effects on/off and their
 * volumes), kept in PlayerPrefs so they last between runs. One sits in each scene: it loops the
 * music track while music is on, and plays each sound once at the SFX volume while SFX is on.
 */
using UnityEngine;

namespace TDTK {
	public class AudioManager : MonoBehaviour {
		private static AudioManager instance;
		private const float defaultVolume=1f;	//chosen: full volume until the player sets one
		
		public AudioClip musicTrack;
		public AudioClip gainGoldSound;
		public AudioClip gameStartSound;
		
		private AudioSource musicSource;
		private AudioSource sfxSource;
		
		void Awake(){
			instance=this;
			musicSource=gameObject.AddComponent<AudioSource>();
			musicSource.clip=musicTrack;
			musicSource.loop=true;
			musicSource.volume=GetMusicVolume();
			sfxSource=gameObject.AddComponent<AudioSource>();
		}
		
		void Start(){
			if(GetMusic()) musicSource.Play();
		}
		
		public static bool GetMusic(){ return PlayerPrefs.GetInt("AudioMusic", 1)==1; }
		public static void SetMusic(bool flag){
			PlayerPrefs.SetInt("AudioMusic", flag ? 1 : 0);
			if(instance==null) return;
			if(flag) instance.musicSource.Play();
			else instance.musicSource.Stop();
		}
		public static bool GetSFX(){ return PlayerPrefs.GetInt("AudioSFX", 1)==1; }
		public static void SetSFX(bool flag){ PlayerPrefs.SetInt("AudioSFX", flag ? 1 : 0); }
		
		public static float GetMusicVolume(){ return PlayerPrefs.GetFloat("AudioMusicVolume", defaultVolume); }
		public static void SetMusicVolume(float value){
			PlayerPrefs.SetFloat("AudioMusicVolume", Mathf.Clamp(value, 0, 1));
			if(instance!=null) instance.musicSource.volume=GetMusicVolume();
		}
		public static float GetSFXVolume(){ return PlayerPrefs.GetFloat("AudioSFXVolume", defaultVolume); }
		public static void SetSFXVolume(float value){ PlayerPrefs.SetFloat("AudioSFXVolume", Mathf.Clamp(value, 0, 1)); }
		
		public static void PlaySound(AudioClip clip){
			if(instance!=null && clip!=null && GetSFX()) instance.sfxSource.PlayOneShot(clip, GetSFXVolume());
		}
		public static void OnGainGold(){ if(instance!=null) PlaySound(instance.gainGoldSound); }
		public static void OnGameStart(){ if(instance!=null) PlaySound(instance.gameStartSound); }
	}
}
