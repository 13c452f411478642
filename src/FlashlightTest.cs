/*
 * Holds two public float settings, a distance and cone angle, with no behaviour.
 */
using UnityEngine;

public class FlashlightTest : MonoBehaviour
{
	public float distance;
	public float coneAngle;
}
