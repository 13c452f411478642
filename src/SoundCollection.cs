/*
 * Holds a set of sound effects, registers or removes them with SFXManager as one batch, and plays
 * a single effect by name or by reference through SFXManager.
 */
using UnityEngine;

public class SoundCollection : ScriptableObject {
	public SoundEffect[] soundEffects;

	public void LoadToManager() {
		SFXManager.AddSounds(this.soundEffects);
	}
	public void UnloadFromManager() {
		SFXManager.RemoveSounds(this.soundEffects);
	}
	
	/// <summary>
	/// Linear search that returns the first effect whose name matches, or null if none does.
	/// </summary>
	public SoundEffect GetSound(string name) {
		for (int i = 0; i < this.soundEffects.Length; i++) {
			if (this.soundEffects[i].name == name) {
				return this.soundEffects[i];
			}
		}
		return null;
	}
	
	public SoundReference PlaySound(string name, bool loop = false, float delay = 0f, float pitch = 1f, float pitchRange = 0f, bool force = true, float volumeMultiplier = 1f) {
		SoundEffect effect = this.GetSound(name);
		// An unknown name yields a fresh default SoundReference rather than null.
		if (effect == null) {
			return new SoundReference();
		}
		
		return SFXManager.PlaySound(effect, loop, delay, pitch, pitchRange, force, volumeMultiplier);
	}
	
	public SoundReference PlaySound(SoundEffect s, bool loop = false, float delay = 0f, float pitch = 1f, float pitchRange = 0f, bool force = true, float volumeMultiplier = 1f) {
		if (s == null) {
			return new SoundReference();
		}
		
		return SFXManager.PlaySound(s, loop, delay, pitch, pitchRange, force, volumeMultiplier);
	}
}
