/*
 * Plays a timed burning effect on activation. It swaps the frame mesh, shows the wood, and drives
 * the wood material's _BurnValue from 0 to about 1. A quarter of the way in it switches to the
 * burned frame, and at the end it moves the object to destroyedLayer. StartTurn and Rewind track
 * only whether it burned, and a rewind restores the mesh, material and layer captured in Awake.
 */
using UnityEngine;
using System.Collections;

public class BurnEffectNode : ConstructNode
{
    public MeshFilter           frameFilter;
    public MeshRenderer         frameRenderer;
    public Mesh                 frameMesh;
    public Mesh                 burnedFrameMesh;
    public Material             burnedFrameMaterial;
    public MeshRenderer         woodRenderer;
    public float                duration;
    public int                  destroyedLayer;

    protected Mesh              _defaultMesh;
    protected Material          _defaultMaterial;
    protected int               _defaultLayer;
    protected bool              _burned;
    protected bool              _burnedLastTurn;

    protected override void     Awake()
    {
        base.Awake();
        _defaultMesh = frameFilter.sharedMesh;
        _defaultMaterial = frameRenderer.sharedMaterial;
        _defaultLayer = gameObject.layer;
    }

    public override void        StartTurn()
    {
        _burnedLastTurn = _burned;
    }

    public override void        Rewind()
    {
        // A rewind undoes only a burn that started during this turn; an earlier burn stays.
        if (_burned == _burnedLastTurn)
            return;
        _burned = _burnedLastTurn;

        // Stopping the coroutine first keeps Burn from reapplying the burned mesh or the layer
        // after the reset.
        StopAllCoroutines();
        frameFilter.sharedMesh = _defaultMesh;
        frameRenderer.sharedMaterial = _defaultMaterial;
        gameObject.layer = _defaultLayer;
        woodRenderer.gameObject.SetActive(false);
    }

    protected override void     OnActivated()
    {
        StartCoroutine(Burn());
        base.OnActivated();
    }

    protected IEnumerator       Burn()
    {
        _burned = true;

        frameFilter.sharedMesh = frameMesh;
        woodRenderer.gameObject.SetActive(true);

        // Renderer.material gives this renderer its own material instance, so the burn value does
        // not spread to other objects that share the material.
        Material mat = woodRenderer.material;
        bool frameChanged = false;
        float progress = 0.0f;
        while (progress < duration)
        {
            progress += Time.deltaTime;
            // For example, with duration 2 the burned frame appears once progress passes 0.5
            // seconds, and the last frame may push prog slightly above 1.
            float prog = progress / duration;
            mat.SetFloat("_BurnValue", prog);
            if (!frameChanged && prog > 0.25f)
            {
                frameFilter.sharedMesh = burnedFrameMesh;
                frameRenderer.sharedMaterial = burnedFrameMaterial;
                frameChanged = true;
            }
            
            yield return 0;
        }

        // Change layer to disable collisions also
        gameObject.layer = destroyedLayer;
    }
}
