/*
 * Damped spring stepped once per frame: val is pulled toward the equilibrium, and the previous
 * force, scaled by the elasticity, carries into the next step.
 */
using UnityEngine;

public class Spring {

	public float val;
	protected float _force;
	protected float _strength;
	protected float _elasticity;
	protected float _equilibrium;
	protected float _minValue, _maxValue;
	protected float _addedForce;

	public Spring(float str, float els, float equ, float minVal = 0, float maxVal = 0) {
		_strength = str;
		_elasticity = els;
		_equilibrium = equ;
		_minValue = minVal;
		_maxValue = maxVal;
	}

	public void Update() {
		float error = _equilibrium - val;
		_force = error * _strength + _force * _elasticity + _addedForce;
		val += _force * Time.deltaTime;

		// Equal bounds, such as the default 0 and 0, turn clamping off.
		if (_minValue != _maxValue)
			val = Mathf.Clamp(val, _minValue, _maxValue);

		_addedForce = 0;
	}

	/// <summary>
	/// Replaces any earlier added force rather than adding to it, and applies only on the next
	/// Update.
	/// </summary>
	public void AddForce(float force) {
		_addedForce = force;
	}
}
