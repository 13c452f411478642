/*
 * Removes its own game object when hit, except that powerup boxes ignore hits whose flag is false.
 */
using UnityEngine;

public class DestructibleBox : MonoBehaviour
{
    public bool powerup;

    public void Hit(bool p)
    {
        if(powerup && !p)
        {
            return;
        }

        Destroy(gameObject);
    }
}
