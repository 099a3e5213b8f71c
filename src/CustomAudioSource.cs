/*
 * A component and its serialized settings object for playing randomized clips through the
 * AudioSource on the same GameObject. Awake hands that source to the data object, and Start plays
 * a random clip when playOnAwake is set. Without a source, Play falls back to a clip played at the
 * world origin. PlayIdx1 to PlayIdx5, meant as animation callbacks, map to indices 0 to 4.
 * CustomAudioSourceData repeats the CustomAudioClip playback path and also draws a random stereo
 * pan for sounds not marked 3D.
 */
using System;
using UnityEngine;


[Serializable]
public class CustomAudioSource : MonoBehaviour {

	public CustomAudioSourceData data;

	private void Awake () {
		// Awake runs before Start, so the data object already holds the source when Start plays.
		this.data.Init(this.audio);
	}

	private void Start () {

		if (this.data.playOnAwake) {
			this.Play();
		}
	}
	public void Play () {

		if (this.audio) {
			this.data.PlayRandom(this.audio);
		}
		else {
			this.data.PlayClipAtPoint(Vector3.zero);
		}
	}

	/* animation callbacks */
	
	private void PlayIdx1 () {
		this.PlayIdx(0);
	}

	private void PlayIdx2 () {
		this.PlayIdx(1);
	}

	private void PlayIdx3 () {
		this.PlayIdx(2);
	}

	private void PlayIdx4 () {
		this.PlayIdx(3);
	}

	private void PlayIdx5 () {
		this.PlayIdx(4);
	}

	private void PlayIdx (int _idx) {
		if (this.audio) {
			// Stopping and clearing the clip first means that, with an empty clip list, the
			// fallback to the source's clip finds nothing and no sound plays.
			this.audio.Stop();
			this.audio.clip = null;
		}
		this.data.PlayIndex(this.audio, _idx);
	}
}

[Serializable]
public class CustomAudioSourceData {

	/* config */
	public AudioClip[] audioClips;
	public float volumeMin=1;
	public float volumeMax=1;
	public float pitchMin=1;
	public float pitchMax=1;
	public bool playOnAwake;
	public float panMin;
	public float panMax;
	public float startDelayMin;
	public float startDelayMax;
	/// <summary>
	/// Defaults to false here, so pan is applied unless the flag is set.
	/// </summary>
	public bool sound3D;

	/* internal state */
	private bool initialized;
	private AudioSource audio;



	public void Play () {
		if (this.audio && this.audio.clip && this.audio.enabled) {
			this.audio.Play();
		}
	}

	private void OneShot (AudioClip _clip) {
		if (this.audio && _clip && this.audio.enabled && GameSettings.IsSoundEnabled()) {
			this.audio.PlayOneShot(_clip);
		}
	}

	private void Play (AudioSource _audio_source, int _index, AudioPlayType _type, Vector3 position) {
		this.audio = _audio_source;
		
		if ((this.audio && this.audio.enabled) || _type == AudioPlayType.ClipAtPoint) {
			
			if (!this.initialized) {
				this.Init(this.audio);
			}

			AudioClip clip_to_play = null;
			if (this.audioClips.Length > 0) {
				clip_to_play = this.audioClips[_index];
			}
			else {
				clip_to_play = this.audio.clip;
			}

			if (clip_to_play) {
				if (_type == AudioPlayType.Default) {
					this.audio.clip = clip_to_play;
				}

				float random_volume = UnityEngine.Random.Range(this.volumeMin, this.volumeMax);
				float random_pitch = UnityEngine.Random.Range(this.pitchMin, this.pitchMax);
				float random_delay = UnityEngine.Random.Range(this.startDelayMin, this.startDelayMax);
				float random_pan = UnityEngine.Random.Range(this.panMin, this.panMax);
				
				if (this.audio && _type!=AudioPlayType.ClipAtPoint) {
					this.audio.volume = random_volume;
					this.audio.pitch = random_pitch;
					// Pan is only written for 2D sounds; 3D sounds keep whatever pan the source
					// already has.
					if (!this.sound3D) {
						this.audio.pan = random_pan;
					}
				}


				if (_type == AudioPlayType.ClipAtPoint) {
					AudioSource.PlayClipAtPoint(clip_to_play, position, random_volume);
				}
				else if (_type == AudioPlayType.OneShot) {
					this.OneShot(clip_to_play);
				}
				else {
					if (this.playOnAwake || random_delay <= float.Epsilon) {
						this.Play();
					}
					else if (random_delay > 0) {
						// Only reached with a delay above float.Epsilon and playOnAwake off.
						AudioManager.AddDelayed(this, random_delay);
					}
				}
			}
		}

	}

	public void PlayRandom (AudioSource _audio_source) {
		this.Play(_audio_source, UnityEngine.Random.Range(0,this.audioClips.Length), AudioPlayType.Default, Vector3.zero);
	}

	public void PlayIndex (AudioSource _audio_source, int _idx) {
		// Clamps into 0..Length-1, so an animation index past the end replays the last clip.
		this.Play(_audio_source, Mathf.Clamp(_idx, 0, this.audioClips.Length - 1), AudioPlayType.Default, Vector3.zero);
	}

	public void PlayOneShot (AudioSource _audio_source) {
		this.Play(_audio_source, UnityEngine.Random.Range(0,this.audioClips.Length), AudioPlayType.OneShot, Vector3.zero);
	}

	public void PlayClipAtPoint (Vector3 position) {
		this.Play(null, UnityEngine.Random.Range(0,this.audioClips.Length), AudioPlayType.ClipAtPoint, position);
	}

	public void Init (AudioSource _audio_source) {
		this.audio = _audio_source;
		this.initialized = true;
	}
}
