/*
 * Registers its sound effects with SFXManager in Start and removes them on destroy; persistent
 * keeps the object across scene loads.
 */
using UnityEngine;

public class SFXList : MonoBehaviour
{
    public SoundEffect[] soundEffects;
    public bool persistent = false;

    void Awake()
    {
        if (persistent)
        {
            DontDestroyOnLoad(this.gameObject);
        }
    }

    void Start()
    {
        SFXManager.AddSounds(soundEffects);
    }

    void OnDestroy()
    {
        SFXManager.RemoveSounds(soundEffects);
    }
}
