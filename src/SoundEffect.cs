/*
 * Inspector-editable data: a named clip with volume and a limitAmount flag, plus per-playback
 * settings such as loop, delay and pitch.
 */
using System;
using UnityEngine;

[Serializable]
public class SoundEffect
{
    public string name;
    public AudioClip sound;
    public bool limitAmount;
    public float volume = 1.0f;
}

[Serializable]
public class SerializedSoundSettings
{
    public bool loop = false;
    public float delay = 0.0f;
    public float pitchRange = 0.0f;
    public float pitch = 1.0f;
    public bool force = true;
    public float volumeMultiplier = 1.0f;
}
