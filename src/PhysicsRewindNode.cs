/*
 * An empty component that derives directly from MonoBehaviour, so it takes no part in node
 * activation.
 */
using UnityEngine;

public class PhysicsRewindNode : MonoBehaviour
{
}
