/*
 * Aims the color flash at a SpriteRenderer, reading and writing its color directly.
 */
using UnityEngine;

public class BulletColorFlasherSpriteNode : BulletColorFlasherNode
{
    public SpriteRenderer spriteRenderer;

    protected override Color GetColor()
    {
        return spriteRenderer.color;
    }

    protected override void SetColor(Color c)
    {
        spriteRenderer.color = c;
    }
}
