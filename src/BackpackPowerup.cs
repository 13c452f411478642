/*
 * An empty ScriptableObject type that holds no fields or behaviour.
 */
using UnityEngine;

public class BackpackPowerup : ScriptableObject
{
	
}
