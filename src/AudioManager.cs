/*
 * Plays sound effects after a delay. AddDelayed queues an entry holding either an audio source or
 * a clip with a countdown. Each frame, Update subtracts GameStatusSingleplayer.realtimeDelta from
 * every timer, then plays and removes an entry once its timer reaches zero. The queue is static
 * but created in Awake, so AddDelayed and Clear need an AudioManager to have awoken first. A
 * per-clip config holding a single sound3D flag can be written and read as JSON in a _Sfx folder.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Only one of audio and clip is set, depending on the constructor; Update checks audio first and
/// does not read position.
/// </summary>
public class DelayedSFX
{
    public CustomAudioSourceData audio;
    public CustomAudioClip clip;
    public float timer;
    public Vector3 position;

    public DelayedSFX(CustomAudioSourceData a, Vector3 pos, float t)
    {
        this.audio = a;
        this.timer = t;
        this.position = pos;
    }

    public DelayedSFX(CustomAudioClip c, Vector3 pos, float t)
    {
        this.clip = c;
        this.timer = t;
        this.position = pos;
    }
}

public class AudioManager : MonoBehaviour
{
    private static List<DelayedSFX> queueSfx;
    private static Dictionary<string, AudioClip> clips;

    private void Awake()
    {
        AudioManager.queueSfx = new List<DelayedSFX>();
        AudioManager.clips = new Dictionary<string, AudioClip>();
    }
    private void Update()
    {
        float realtimeDelta = GameStatusSingleplayer.realtimeDelta;

        // Walking backwards keeps indices valid after RemoveAt; a delay of 0 or less plays on the
        // next Update.
        for (int i = AudioManager.queueSfx.Count - 1; i >= 0; i--)
        {
            DelayedSFX d = AudioManager.queueSfx[i];
            d.timer -= realtimeDelta;
            if (d.timer <= 0)
            {
                // Play
                if (d.audio != null)
                {
                    d.audio.Play();
                }
                else if (d.clip != null)
                {
                    d.clip.Play();
                }
                AudioManager.queueSfx.RemoveAt(i);
            }
        }
    }

    public static void LoadSFX(AudioClip[] clips)
    {
    }

    public static void LoadSFX(AudioClip[] clips, bool sound_3d)
    {
    }

    public static void LoadSFX(ref AudioClip clip)
    {
    }
    public static void LoadSFX(ref AudioClip clip, bool sound_3d)
    {
    }

    public static void AddDelayed(CustomAudioSourceData audio_source, float delay)
    {
        // Create new at 000
        DelayedSFX sfx = new DelayedSFX(audio_source, Vector3.zero, delay);

        // Add to existing queue.sfx list
        AudioManager.queueSfx.Add(sfx);
    }

    public static void AddDelayed(CustomAudioClip audio_clip, float delay)
    {
        // Create new at 000
        DelayedSFX sfx = new DelayedSFX(audio_clip, Vector3.zero, delay);

        // Add to existing queue.sfx list
        AudioManager.queueSfx.Add(sfx);
    }

    public static void Clear()
    {
        AudioManager.queueSfx.Clear();
    }

    private AudioClip LoadClip(string clip_name, bool sound_3d)
    {
        return new AudioClip();
    }

    private string GetPath(string clip_name)
    {
        // Directory.GetParent of the data path gives the folder that contains it; e.g. clip "hit"
        // resolves to _Sfx/hit.conf there.
        string dir = System.IO.Directory.GetParent(Application.dataPath).ToString();
        // It points to a _Sfx folder beside the data folder.
        return System.IO.Path.Combine(System.IO.Path.Combine(dir, "_Sfx"), clip_name + ".conf");
    }

    /// <summary>
    /// Overwrites any existing file with a JSON object holding only the sound3D flag; the _Sfx
    /// folder must already exist.
    /// </summary>
    private void SaveConfig(string clip_name, bool sound_3D)
    {
        Hashtable h = new Hashtable();
        h.Add("sound3D", sound_3D);
        string json = MiniJSON.jsonEncode(h);

        System.IO.StreamWriter write = new System.IO.StreamWriter(GetPath(clip_name));
        write.Write(json);
        write.Close();
    }

    /// <summary>
    /// Returns false when the file is missing, when it lacks the sound3D key, or when bool.TryParse
    /// rejects the value's string form.
    /// </summary>
    private bool LoadConfig(string clip_name)
    {
        string path = GetPath(clip_name);

        bool result = false;

        if (System.IO.File.Exists(path))
        {
            System.IO.StreamReader reader = new System.IO.StreamReader(path);
            string jsonString = reader.ReadToEnd();
            reader.Close();

            Hashtable h = (Hashtable)MiniJSON.jsonDecode(jsonString);

            // Retrieve sound3D
            if (h.ContainsKey("sound3D"))
            {
                bool.TryParse(h["sound3D"].ToString(), out result);
            }
        }

        return result;
    }
}
