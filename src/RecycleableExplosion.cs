/*
 * Pooled animation that also scrolls a shockwave texture on each reuse. The offset is reset to
 * zero, then a 0.2-second cubic ease-out GoKitLite action sets it to (0, -t) at each step.
 */
using UnityEngine;

public class RecycleableExplosion : RecycleableAnimation
{
    public Renderer shockwave;

    protected Material _material;

    public override void OnAdd(ObjectRecycler r, RecycleableObject prefab, System.Collections.Generic.LinkedListNode<RecycleableObject> node)
    {
        base.OnAdd(r, prefab, node);
        // Renderer.material gives this instance its own material, so pooled explosions don't share
        // offsets.
        _material = shockwave.material;
    }

    public override void OnRecycled()
    {
        base.OnRecycled();
        _material.mainTextureOffset = new Vector2(0, 0);
        GoKitLite.instance.customAction(_transform, 0.2f, DoShockwave, 0.0f, GoKitLiteEasing.Cubic.EaseOut);
    }

    protected void DoShockwave(Transform trans, float t)
    {
        _material.mainTextureOffset = new Vector2(0, -t);
    }
}
