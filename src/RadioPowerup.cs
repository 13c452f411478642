using UnityEngine;

// doesn't actually do anything. the radio is a separate mechanic.

public class RadioPowerup : ScriptableObject {
	
}
