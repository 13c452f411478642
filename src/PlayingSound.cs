/*
 * Wraps one pooled AudioSource and the linked-list node that holds it, and tracks the current
 * sound's id, name and play count. A repeat request for a limited sound raises the count instead
 * of restarting the clip. The source stops only when Stop brings the count back to zero.
 */
using UnityEngine;
using System.Collections.Generic;

public class PlayingSound {
	public int id { get; protected set; }
	public LinkedListNode<PlayingSound> node { get; protected set; }
	public string name { get; protected set; }
	public int playCount { get; protected set; }
	public bool looping {
		get { return _source.loop; }
	}

	protected AudioSource _source;

	public PlayingSound(AudioSource s, LinkedListNode<PlayingSound> n) {
		node = n;
		_source = s;
		_source.playOnAwake = false;
		_source.enabled = false;
	}

	public void Play() {
		playCount += 1;
	}

	/// <summary>
	/// If a limited sound is already playing, the extra request is only counted and the clip keeps
	/// playing unchanged.
	/// </summary>
	public void Play(SoundEffect s, float pitch, bool loop, int soundId, float delay, float volumeMultiplier) {
		if (s.limitAmount && playCount > 0) {
			playCount += 1;
			return;
		}

		id = soundId;
		name = s.name;
		_source.loop = loop;
		_source.enabled = true;
		_source.clip = s.sound;
		_source.volume = s.volume * volumeMultiplier;
		_source.pitch = pitch;
		playCount = 1;

		if (delay > 0)
			_source.PlayDelayed(delay);
		else
			_source.Play();
	}

	public void Stop() {
		playCount -= 1;
		if (playCount > 0) return;

		id = -1;
		_source.Stop();
		_source.enabled = false;
	}

	public void FullStop() {
		playCount = 0;
		id = -1;
		_source.Stop();
		_source.enabled = false;
	}

	public void Pause() {
		_source.Pause();
	}

	public void Resume() {
		_source.Play();
	}
}
