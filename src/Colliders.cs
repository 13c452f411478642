/*
 * Plain data classes for collider and shadow shapes. BlockColliderData treats position as a
 * rectangle's centre and scale as its full size, derives its corners from them, and can absorb a
 * block stacked in the same column through Merge.
 */
using UnityEngine;

public class BlockColliderData
{
    public Vector3 position;
    public Vector3 scale;

    /// <summary>
    /// Each corner is the centre offset by half the scale in x and y, and keeps the z of position.
    /// </summary>
    public Vector3 topLeft
    {
        get
        {
            return position + new Vector3(scale.x * -0.5f, scale.y * 0.5f, 0f);
        }
    }
    public Vector3 topRight
    {
        get
        {
            return position + new Vector3(scale.x * 0.5f, scale.y * 0.5f, 0f);
        }
    }
    public Vector3 bottomLeft
    {
        get
        {
            return position + new Vector3(scale.x * -0.5f, scale.y * -0.5f, 0f);
        }
    }
    public Vector3 bottomRight
    {
        get
        {
            return position + new Vector3(scale.x * 0.5f, scale.y * -0.5f, 0f);
        }
    }

    /// <summary>
    /// This succeeds only when both blocks have exactly equal x centre and width and the vertical
    /// gap is at most 0.1. This block then grows and the other block is left unchanged. For
    /// example, this block at y 0 with height 1 and the other at y 1 with height 1 give yDiff 1,
    /// which is at most 1.1, so the merged block has height 2 at y 0.5.
    /// </summary>
    public bool Merge(BlockColliderData other)
    {
        if (other.position.x != position.x)
        {
            return false;
        }
        if (other.scale.x != scale.x)
        {
            return false;
        }
        float yDiff = Mathf.Abs(other.position.y - position.y);
        float checkAmount = scale.y * 0.5f + other.scale.y * 0.5f + 0.1f;
        if (yDiff > checkAmount)
        {
            return false;
        }

        scale.y += other.scale.y;
        if (other.position.y > position.y)
        {
            position.y += other.scale.y * 0.5f;
        }
        else
        {
            position.y -= other.scale.y * 0.5f;
        }
        return true;
    }
}
public class AngledColliderData
{
    public Vector3 position;
    public Vector3 scale;
    public GridSpaceOrientation direction;
}
public class ShadowData
{
    public Vector3 topLeft;
    public Vector3 topRight;
    public Vector3 bottomLeft;
    public Vector3 bottomRight;
}
