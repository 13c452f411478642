/*
 * Pooled object that, each time it is taken from the pool, restarts a named Animator state and
 * returns itself to the pool once that state's length has elapsed. The Animator is looked up when
 * the object joins its recycler. Freeing it stops playback and leaves it unparented.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class RecycleableAnimation : RecycleableObject
{
    public string animationName;

    protected Animator _animator;

    public override void OnAdd(ObjectRecycler r, RecycleableObject prefab, LinkedListNode<RecycleableObject> node)
    {
        base.OnAdd(r, prefab, node);

        _animator = GetComponent<Animator>();
        if (!_animator)
        {
            Debug.LogWarning("No particle system attached to recycleable particle");
        }
    }
    public override void OnRecycled()
    {
        base.OnRecycled();
        _animator.Play(animationName, 0, 0.0f);
        StartCoroutine(DelayedDeactivate());
    }

    public override void OnFree()
    {
        base.OnFree();
        _animator.StopPlayback();
        transform.parent = null;
    }

    protected IEnumerator DelayedDeactivate()
    {
        float length = 0.0f;

        while (true)
        {
            // Polls once per frame until layer 0 reports the configured state, and only then reads
            // its length; if that state never appears, the wait never ends.
            AnimatorStateInfo info = _animator.GetCurrentAnimatorStateInfo(0);

            if( info.IsName( animationName ) )
            {
                length = info.length;
                break;
            }
            else
            {
                yield return 0;
            }
        }
        

        yield return new WaitForSeconds(length);

        Free();
    }
}
