/*
 * Each activation is first passed on to the attached nodes, and then the animator plays the state
 * named by clip.
 */
using UnityEngine;

public class BulletAnimationNode : BulletNode
{
    public Animator animator;
    public string clip;

    protected override void OnActivated(Bullet b, Vector3 force)
    {
        base.OnActivated(b, force);
        animator.Play(clip);
    }

    protected override void OnActivated(Bullet b, Vector3 force, RaycastHit h)
    {
        base.OnActivated(b, force, h);
        animator.Play(clip);
    }
}
