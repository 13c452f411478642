/*
 * Spawns spawnCount BulletPhysics copies fanned out spread degrees apart around a central
 * direction. For plain activations that direction is the bullet's travel direction. For a hit it
 * is either the surface normal or the travel direction reflected off that normal, depending on
 * directionSetting.
 */
using UnityEngine;

public class BulletPhysicsSpawnNode : BulletNode
{
    public BulletPhysics bulletPrefab;
    public float spread;
    public int spawnCount;
    public BulletSpawnDirectionSetting directionSetting;

    protected override void OnActivated(Bullet b, Vector3 force)
    {
        SpawnBullets(b, b.transform.position, force.normalized);
        base.OnActivated(b, force);
    }

    protected override void OnActivated(Bullet b, Vector3 force, RaycastHit h)
    {
        // Any setting other than Reflect fires along the surface normal.
        Vector3 normal = directionSetting == BulletSpawnDirectionSetting.Reflect ? Vector3.Reflect(force.normalized, h.normal) : h.normal;
        SpawnBullets(b, h.point, normal);
        base.OnActivated(b, force, h);
    }

    protected void SpawnBullets(Bullet bullet, Vector3 pos, Vector3 dir)
    {
        // Rotating back by half the fan's span centres it: with spread 10 and spawnCount 3,
        // toStart is -10 degrees, giving directions at -10, 0 and +10 degrees from dir.
        float toStart = spread * (spawnCount - 1) * -0.5f * Mathf.Deg2Rad;
        float cosToStart = Mathf.Cos(toStart);
        float sinToStart = Mathf.Sin(toStart);
        // The rotation works in the XY plane only, so the z component of dir is dropped.
        Vector3 start = new Vector3(dir.x * cosToStart - dir.y * sinToStart, dir.x * sinToStart + dir.y * cosToStart, 0.0f);

        float cos = Mathf.Cos(spread * Mathf.Deg2Rad);
        float sin = Mathf.Sin(spread * Mathf.Deg2Rad);

        Vector3 spawnDir = start;
        for (int i = 0; i < spawnCount; ++i)
        {
            BulletPhysics newBullet = GameObject.Instantiate(bulletPrefab);
            newBullet.Fire(pos, spawnDir, bullet.levelBounds);
            // Each step rotates the previous direction by spread, so the offsets build up evenly
            // across the fan.
            spawnDir = new Vector3(spawnDir.x * cos - spawnDir.y * sin, spawnDir.x * sin + spawnDir.y * cos, 0.0f);
        }
    }
}
