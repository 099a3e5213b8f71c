// Stand-in for the Unity engine: AudioSource, AudioClip, AudioListener. Nothing is heard; a source
// counts as playing from Play() until its clip's length has passed in scaled time (looping: until Stop).
using System;

namespace UnityEngine
{
	public class AudioClip : Object
	{
		// A placeholder clip has a nominal length of 1 s.
		public float length { get; set; } = 1f;
	}

	public class AudioListener : Behaviour
	{
		public static float volume { get; set; } = 1f;
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop, playOnAwake = true;
		public float volume = 1f, pitch = 1f, pan;
		[NonSerialized] bool playing;
		[NonSerialized] float start, pausedAt, oneShotEnd = float.NegativeInfinity;

		public bool isPlaying => Time.time < oneShotEnd || playing && clip != null && (loop || Time.time - start < clip.length);

		public void Play()
		{
			start = Time.time - pausedAt;
			pausedAt = 0;
			playing = true;
		}

		public void Pause()
		{
			if (playing) pausedAt = Time.time - start;
			playing = false;
		}

		public void Stop()
		{
			playing = false;
			pausedAt = 0;
			oneShotEnd = float.NegativeInfinity;
		}

		public void PlayOneShot(AudioClip clip, float volumeScale = 1f)
		{
			oneShotEnd = Mathf.Max(oneShotEnd, Time.time + clip.length);
		}

		public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume = 1f)
		{
			var go = new GameObject("One shot audio");
			go.transform.position = position;
			var s = go.AddComponent<AudioSource>();
			s.clip = clip;
			s.volume = volume;
			s.Play();
			Destroy(go, clip.length);
		}

		protected internal override void OnEngineActivate(bool active)
		{
			if (!active) Stop();
			else if (playOnAwake && clip != null) Play();
		}
	}
}
