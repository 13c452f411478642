/*
 * Holds an ammo count and destroys its game object when hit.
 */
using UnityEngine;

public class Ammo : MonoBehaviour
{
    public int ammo = 5;
    public void Hit()
    {
        Destroy (gameObject);
    }
}
