/*
 * A button that calls the energy Cheat method on click, but it destroys its own GameObject as soon
 * as it wakes.
 */
using UnityEngine;

public class _TEMP_Energy_Refill : UIButton {

	protected override void Awake () {
		base.Awake ();
		Destroy(gameObject);
	}

	protected override void OnClick () {
		base.OnClick ();
		_TEMP_Progress.energy.Cheat();
	}
}
