/*
 * Aims the color flash at a TrailRenderer's material, using its _TintColor shader property as the
 * color that is read and written.
 */
using UnityEngine;

public class BulletColorFlasherTrailNode : BulletColorFlasherNode
{
    public TrailRenderer trailRenderer;

    protected override void SetColor(Color c)
    {
        trailRenderer.material.SetColor("_TintColor", c);
    }

    protected override Color GetColor()
    {
        return trailRenderer.material.GetColor("_TintColor");
    }
}
