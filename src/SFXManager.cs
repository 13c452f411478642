/*
 * Plays named sound effects through a pool of ten AudioSources on one GameObject that persists
 * across scene loads. Initialize must run first; until it has, the other entry points return early
 * or return an empty SoundReference. Each source's node sits in either the inactive list (free) or
 * the active list (oldest use first), and the limited-sound map points a name at the source
 * already playing it. PlaySound takes a free source or, when forced, takes over the oldest
 * non-looping one, and a coroutine frees the source once the clip should have ended.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SFXManager : MonoBehaviour {
	public const int maxActiveSounds = 10;

	protected static Dictionary<string, SoundEffect> _organizedSounds;
	protected static LinkedList<PlayingSound> _active;
	protected static LinkedList<PlayingSound> _inactive;
	protected static SFXManager _instance;
	/// <summary>
	/// Ids count down from int.MaxValue, one per play, so a reused source carries a new id that an
	/// older end timer can tell apart.
	/// </summary>
	protected static int _currentId;
	protected static Dictionary<string, PlayingSound> _limitedAmountSounds;

	/// <summary>
	/// A second call returns at once, so the pool and the registries are built only once.
	/// </summary>
	public static void Initialize() {
		if (_instance != null) return;
		_active = new LinkedList<PlayingSound>();
		_inactive = new LinkedList<PlayingSound>();

		GameObject manager = new GameObject("_SFXManager");
		_instance = manager.AddComponent<SFXManager>();
		DontDestroyOnLoad(_instance.gameObject);

		for (int i = 0; i < maxActiveSounds; i++) {
			AudioSource newSource = _instance.gameObject.AddComponent<AudioSource>();
			LinkedListNode<PlayingSound> n = new LinkedListNode<PlayingSound>(null);
			n.Value = new PlayingSound(newSource, n);
			_inactive.AddFirst(n);
		}

		_organizedSounds = new Dictionary<string, SoundEffect>(20);
		_limitedAmountSounds = new Dictionary<string, PlayingSound>(20);
		_currentId = int.MaxValue;
	}

	/// <summary>
	/// A name that is already registered keeps its first SoundEffect, and later ones with the same
	/// name are skipped.
	/// </summary>
	public static void AddSounds(SoundEffect[] sounds) {
		if (_organizedSounds == null) return;

		for (int i = 0; i < sounds.Length; i++) {
			if (_organizedSounds.ContainsKey(sounds[i].name)) continue;
			_organizedSounds.Add(sounds[i].name, sounds[i]);
		}
	}

	public static void RemoveSounds(SoundEffect[] sounds) {
		if (_organizedSounds == null) return;

		for (int i = 0; i < sounds.Length; i++) {
			if (!_organizedSounds.ContainsKey(sounds[i].name)) continue;
			_organizedSounds.Remove(sounds[i].name);
		}
	}

	public static SoundReference PlaySound(string name, SerializedSoundSettings settings) {
		return PlaySound(name, settings.loop, settings.delay, settings.pitch, settings.pitchRange, settings.force, settings.volumeMultiplier);
	}

	public static SoundReference PlaySound(string name, bool loop = false, float delay = 0, float pitch = 1, float pitchRange = 0, bool force = true, float volumeMultiplier = 1) {
		if (_organizedSounds == null) return new SoundReference();
		if (!_organizedSounds.ContainsKey(name)) return new SoundReference();

		return PlaySound(_organizedSounds[name], loop, delay, pitch, pitchRange, force, volumeMultiplier);
	}

	public static SoundReference PlaySound(SoundEffect s, bool loop = false, float delay = 0, float pitch = 1, float pitchRange = 0, bool force = true, float volumeMultiplier = 1) {
		if (_instance == null) return new SoundReference();
		if (s.sound == null) return new SoundReference();

		// If a limited sound is already playing, it only gains a play count, and the caller gets
		// the existing source and its id.
		if (_limitedAmountSounds.ContainsKey(s.name)) {
			_limitedAmountSounds[s.name].Play();
			return new SoundReference(_limitedAmountSounds[s.name].id, _limitedAmountSounds[s.name]);
		}

		LinkedListNode<PlayingSound> n;

		if (_inactive.Count != 0) {
			n = _inactive.First;
			_inactive.RemoveFirst();
			_active.AddLast(n);
		} else if (force) {
			// don't select loops
			n = _active.First;
			// Walks from the oldest active source to the first one that is not looping; if every
			// active source loops, nothing is taken over.
			while (n != null) {
				if (!n.Value.looping) break;
				n = n.Next;
			}

			if (n == null) {
				Debug.Log("all sounds looping");
				return new SoundReference();
			}

			// The taken source stops its sound, which gives up any limited-sound entry.
			n.Value.FullStop();
			if (_limitedAmountSounds.ContainsKey(n.Value.name)) {
				_limitedAmountSounds.Remove(n.Value.name);
			}

			// Moving the node to the end marks it as the newest use, so it is the last candidate
			// to be taken over next time.
			_active.Remove(n);
			_active.AddLast(n);
		} else {
			Debug.Log("out of sounds");
			return new SoundReference();
		}
		
		// The pitch gets a random offset of up to pitchRange either way, so a pitch of 1 with a
		// range of 0.1 lands between 0.9 and 1.1.
		pitch += Random.Range(-pitchRange, pitchRange);

		int soundId = _currentId;
		_currentId--;

		n.Value.Play(s, pitch, loop, soundId, delay, volumeMultiplier);

		if (s.limitAmount) {
			_limitedAmountSounds.Add(s.name, n.Value);
		}

		// Looping sounds get no end timer and stay active until stopped. Others end after the delay
		// and the clip's length at its pitch.
		if (!loop) _instance.StartCoroutine(WaitForSoundEnd(n, soundId, delay + s.sound.length / Mathf.Abs(pitch)));

		return new SoundReference(soundId, n.Value);
	}

	public static void StopSound(PlayingSound s) {
		if (_organizedSounds == null) return;
		if (_instance == null) return;
		// A node outside the active list has already been freed, so a second stop is ignored.
		if (s.node.List != _active) return;

		s.Stop();

		// Other plays of a limited sound still hold the source, so it stays active.
		if (s.playCount > 0) return;

		_active.Remove(s.node);
		_inactive.AddLast(s.node);

		if (_limitedAmountSounds.ContainsKey(s.name)) {
			_limitedAmountSounds.Remove(s.name);
		}
	}

	public static void PauseAll() {
		if (_organizedSounds == null) return;
		if (_instance == null) return;

		LinkedListNode<PlayingSound> n = _active.First;
		while (n != null) {
			n.Value.Pause();
			n = n.Next;
		}
	}

	public static void PlayAll() {
		if (_organizedSounds == null) return;
		if (_instance == null) return;

		LinkedListNode<PlayingSound> n = _active.First;
		while (n != null) {
			n.Value.Resume();
			n = n.Next;
		}
	}

	public static void StopAll() {
		if (_organizedSounds == null) return;
		if (_instance == null) return;

		LinkedListNode<PlayingSound> n = _active.First;
		LinkedListNode<PlayingSound> tempNext;
		while (n != null) {
			// Next is read before the node moves, because removing the node from the list clears
			// its links.
			tempNext = n.Next;

			n.Value.FullStop();

			_active.Remove(n);
			_inactive.AddLast(n);

			if (_limitedAmountSounds.ContainsKey(n.Value.name)) {
				_limitedAmountSounds.Remove(n.Value.name);
			}

			n = tempNext;
		}
	}

	private static IEnumerator WaitForSoundEnd(LinkedListNode<PlayingSound> n, int id, float duration) {
		// The extra tenth of a second gives the clip time to finish before the checks below.
		yield return new WaitForSeconds(duration + 0.1f);

		// comparing ids is the best way we know to check if a sound has ended
		if (n.Value.id != id) yield break;

		// A node that was already freed is no longer in the active list, so it is left alone.
		if (n.List != _active) yield break;

		n.Value.Stop();

		if (n.Value.playCount > 0) yield break;

		_active.Remove(n);
		_inactive.AddLast(n);

		if (_limitedAmountSounds.ContainsKey(n.Value.name)) {
			_limitedAmountSounds.Remove(n.Value.name);
		}
	}
}
