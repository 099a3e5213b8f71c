/*
 * Plays one clip from a configured list through an AudioSource, drawing volume, pitch and start
 * delay at random from min/max ranges. Each public Play* method picks an index and passes it to
 * the private Play, which stores the given source in the shared audio field that the parameterless
 * Play and OneShot then read. That field therefore holds the source from the latest call. Default
 * mode assigns the clip to the source and starts it, at once or through AudioManager.AddDelayed;
 * OneShot layers it on the source; ClipAtPoint plays it at a world position without touching the
 * source.
 */
using System;
using System.Xml.Serialization;
using UnityEngine;

[Serializable]
public class CustomAudioClip {

	/* config */
	public AudioClip[] audioClips;
	/// <summary>
	/// With min and max both 1, Random.Range returns 1, so volume and pitch stay unvaried until a
	/// range is set.
	/// </summary>
	public float volumeMin = 1;
	public float volumeMax = 1;
	public float pitchMin = 1;
	public float pitchMax = 1;
	public bool playOnAwake;
	public float startDelayMin;
	public float startDelayMax;

	/* internal state */
	private bool initialized;
	private AudioSource audio;

	public bool sound3D = true;


	public void Play () {
		if (this.audio && this.audio.clip && this.audio.enabled) {
			this.audio.Play();
			Debug.Log("Play: " + this.audio.clip.name + " / " + this.audio.clip.length);
		}
	}

	private void OneShot (AudioClip _clip) {

		if (this.audio && _clip && this.audio.enabled && GameSettings.IsSoundEnabled()) {
			this.audio.PlayOneShot(_clip);
			Debug.Log("OneShot: " + _clip.name);
		}
	}

	private void Play (AudioSource _audio_source, int _index, AudioClipPlayType _type, Vector3 position) {
		this.audio = _audio_source;
		
		if ((this.audio && this.audio.enabled) || _type == AudioClipPlayType.ClipAtPoint) {
			
			if (!this.initialized) {
				this.Init(this.audio);
			}

			AudioClip clip_to_play = null;
			// An empty clip list falls back to whatever clip the source already holds.
			if (this.audioClips.Length > 0) {
				clip_to_play = this.audioClips[_index];
			}
			else {
				clip_to_play = this.audio.clip;
			}

			if (clip_to_play) {
				// Only Default mode replaces the source's clip; OneShot leaves it as it is.
				if (_type == AudioClipPlayType.Default) {
					this.audio.clip = clip_to_play;
				}

				float random_volume = UnityEngine.Random.Range(this.volumeMin, this.volumeMax);
				float random_pitch = UnityEngine.Random.Range(this.pitchMin, this.pitchMax);
				float random_delay = UnityEngine.Random.Range(this.startDelayMin, this.startDelayMax);
				
				if (this.audio && _type!=AudioClipPlayType.ClipAtPoint) {
					this.audio.volume = random_volume;
					this.audio.pitch = random_pitch;
				}

				if (_type == AudioClipPlayType.ClipAtPoint) {
					AudioSource.PlayClipAtPoint(clip_to_play, position, random_volume);
					Debug.Log("PlayClipAtPoint: " + clip_to_play.name);
				}
				else if (_type == AudioClipPlayType.OneShot) {
					this.OneShot(clip_to_play);
				}
				else {
					// playOnAwake forces an immediate start whatever delay was drawn; a delay
					// range of 0 to 0 yields 0, which is below float.Epsilon, so that also starts
					// at once.
					if (this.playOnAwake || random_delay <= float.Epsilon) {
						this.Play();
					}
					else if (random_delay > 0) {
						AudioManager.AddDelayed(this, random_delay);
						
					}

				}
			}
		}

	}

	public void PlayRandom (AudioSource _audio_source) {
		this.Play(_audio_source, UnityEngine.Random.Range(0,this.audioClips.Length), AudioClipPlayType.Default, Vector3.zero);
	}

	public void PlayIndex (AudioSource _audio_source, int _idx) {
		// The index is clamped into the list, so 7 with three clips plays the last one.
		this.Play(_audio_source, Mathf.Clamp(_idx, 0, this.audioClips.Length - 1), AudioClipPlayType.Default, Vector3.zero);
	}

	public void PlayOneShot (AudioSource _audio_source) {
		this.Play(_audio_source, UnityEngine.Random.Range(0,this.audioClips.Length), AudioClipPlayType.OneShot, Vector3.zero);
	}

	public void PlayClipAtPoint (Vector3 position) {
		this.Play(null, UnityEngine.Random.Range(0,this.audioClips.Length), AudioClipPlayType.ClipAtPoint, position);
	}

	public void Init (AudioSource _audio_source) {
		this.audio = _audio_source;
		this.initialized = true;
	}
}
