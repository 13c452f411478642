/*
 * Bullet hits drive this node. Hit repeats the enabled and use-count checks of
 * ConstructNode.Activate, activates at once or after activateDelay, then optionally finishes the
 * bullet and plays the sound.
 */
using UnityEngine;
using System.Collections;

public class BulletActivationNode : ConstructNode
{
    public bool             destroyBullet;
    public string           sound;

    public void Hit(BulletHitInfo info)
    {
        if (!nodeEnabled)
            return;

        if (useCount > 0 && _uses >= useCount)
            return;

        ++_uses;

        if (activateDelay > 0)
            StartCoroutine(DelayedActivate());
        else
            OnActivated(info.point, info.force);

        // This runs even when activation is delayed, so the bullet ends and the sound plays at the
        // moment of the hit.
        if (destroyBullet)
            info.bullet.Finish();

        SFXManager.PlaySound(sound);
    }

    protected virtual IEnumerator DelayedActivate(Vector3 position, Vector3 force)
    {
        yield return new WaitForSeconds(activateDelay);
        OnActivated(position, force);
    }

    public void OnActivated(Vector3 position, Vector3 force)
    {
        OnActivated();
    }
}
