// Stand-in for Unity's audio output (not Unity's code): there is no sound device, so an AudioSource
// plays nothing and prints one line for each sound played and each start or stop of its clip, and
// for a change of volume while it plays, with the clip's name and the volume.
using System;
using System.Globalization;

namespace UnityEngine
{
	public sealed class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop;
		bool playing;
		float volumeValue = 1;
		public float volume
		{
			get { return volumeValue; }
			set { float v = Mathf.Clamp01(value); if (v == volumeValue) return; volumeValue = v; if (playing) Print(clip.name + " now at volume " + V(v)); }
		}
		public void Play() { playing = true; Print(clip.name + (loop ? " plays looped" : " plays") + " at volume " + V(volume)); }
		public void Stop() { if (playing) Print(clip.name + " stops"); playing = false; }
		public void PlayOneShot(AudioClip sound, float volumeScale) { Print(sound.name + " plays once at volume " + V(volume * volumeScale)); }
		static string V(float v) { return v.ToString("0.##", CultureInfo.InvariantCulture); }
		static void Print(string line) { Console.WriteLine("audio: " + line); }
	}
}
