/*
 * Value handle to a playing sound: it is active, and Stop acts, only while the PlayingSound still
 * carries the id stored at creation.
 */
using UnityEngine;

public struct SoundReference
{
    internal int id;
    internal PlayingSound sound;

    public SoundReference(int i, PlayingSound s)
    {
        id = i;
        sound = s;
    }

    public bool active
    {
        get
        {
            return sound != null && id == sound.id;
        }
    }

    public void Stop()
    {
        if (sound == null)
        {
            return;
        }

        if (sound.id != id)
        {
            return;
        }

        SFXManager.StopSound(sound);
    }
}
