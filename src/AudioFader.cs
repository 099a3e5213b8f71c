using UnityEngine;

/*
 * Module klasy AudioFader
 * 
 * Plugin służy do wyciszania bądź włączania źródła muzyki poleceniem Play() lub STOP().
 * 
 * 
 * */

public class AudioFader : MonoBehaviour {
    /// <summary>
    /// Scales the faded volume, so the audible level runs from 0 to audioVolume; volume itself
    /// stays in 0..1.
    /// </summary>
    public float audioVolume;
	void Start () {
        audio.volume = 0;
        audio.Stop();
	}

    private float volume;
    private float targetVolume;

    /// <summary>
    /// Włączenie muzyki
    /// </summary>
    public void Play()
    {
        if (!audio.isPlaying)
            audio.Play();

        targetVolume = 1;
    }

    /// <summary>
    /// Wyłączenie muzyki
    /// </summary>
	public void Stop()
	{
        targetVolume = 0;
	}

    /// <summary>
    /// Aktualizacja logiki i głośności źródła muzyki.
    /// </summary>
	void Update () {
		if (volume < targetVolume)
		{
			volume += Time.deltaTime;
			
			if (volume > targetVolume)
			{
				volume = targetVolume;
			}
			
			audio.volume = volume * audioVolume;
		}
		
		if (volume > targetVolume)
		{
			volume -= Time.deltaTime;
			
			if (volume < targetVolume)
			{
				volume = targetVolume;
				
				// The source is stopped only once a fade-out lands on zero, so Play can restart it
				// from silence.
				if (volume <= float.Epsilon)
				{	
					audio.Stop();
				}
			}
			
			audio.volume = volume * audioVolume;
		}
        // Pitch follows time scale: 0.6 when paused (timeScale 0), 1.0 at normal speed.
        audio.pitch = 0.6f + Time.timeScale * 0.4f;
	}
}
