/*
 * Runs a bonus roulette while the game is paused. Show collects the child items and sets the time
 * scale to zero. UpdateInput starts a single roll on the first input that has just begun. The roll
 * coroutine hops the marker over random items, then selects a winner picked in advance, waits, and
 * restores time.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UIBonusRoulette : MonoBehaviour
{
	public UIBonusItem itemPrefab;
	public Transform itemParent;
	public Transform marker;

	protected LevelManager _manager;
	protected UIBonusItem[] _items;
	protected float _total;
	protected bool _rolled;
	
	public bool shown {
		get {
			return gameObject.activeSelf;
		}
	}
	
	public void Initialize(LevelManager m)
	{
		_manager = m;
		gameObject.SetActive(false);
	}
	
	public void Show()
	{
		gameObject.SetActive(true);
		// The scene's items under itemParent, each as likely as the others.
		_items = itemParent.GetComponentsInChildren<UIBonusItem>();
		_total = _items.Length;
		marker.gameObject.SetActive(false);
		Time.timeScale = 0;
		_rolled = false;
	}

	public void UpdateInput()
	{
		if(_rolled) {
			return;
		}

		if(InputManager.inputs[0].inputPhase != InputPhase.BEGAN) {
			return;
		}

		_rolled = true;
		StartCoroutine(DoRoll());
	}

	protected IEnumerator DoRoll()
	{
		marker.gameObject.SetActive(true);
		float t = 0;
		// The winner is fixed before the hops; the float Range can return its maximum, so Min
		// clamps it, e.g. _total 4 yielding 4.0 becomes index 3.
		float desired = Random.Range(0.0f, _total);
		int desiredIndex = Mathf.Min((int)desired, _items.Length - 1);
		float buffer = 0.025f;
		int count = 0;
		while(count < 15) {
			int index = Random.Range(0, _items.Length);
			_items[index].PlaceMarker(marker);
			t = 0;
			// Each hop waits 0.025 s longer than the last, in unscaled time because timeScale is
			// 0; 15 hops add up to about 2.6 s.
			while(t < buffer * count) {
				t += Time.unscaledDeltaTime;

				yield return 0;
			}
			count++;
		}
		
		_items[desiredIndex].PlaceMarker(marker);
		_items[desiredIndex].Select(_manager);
		t = 0;
		

		while(t < 2.5f) {
			t += Time.unscaledDeltaTime;

			yield return 0;
		}
		
		// Time resumes only after the 2.5 s hold on the winner.
		gameObject.SetActive(false);
		Time.timeScale = 1;
	}
}
