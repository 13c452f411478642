/*
 * Marks a live skeleton transform with the name that ragdoll joints and fire nodes use to look it
 * up.
 */
using UnityEngine;

public class ZombieJoint : MonoBehaviour
{
    public string jointName;
}
