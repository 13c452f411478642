/*
 * Plays explosion effects and applies an area blast through static helpers. LoadParticle must run
 * before either Create method, because both pull instances from recyclers it sets up, and
 * FreeParticle tears them down. CreateExplosion finds colliders in range and hands each to the
 * first matching handler, then plays particle, sound, camera shake and flash, and raises
 * onExplosion with the position.
 */
using UnityEngine;
using System;

public class Explosion
{
    protected static RecycleableAnimation _explosionParticle;
    protected static RecycleableAnimation _explosionParticleSmall;

    public static event Action<Vector3> onExplosion;

    public static void LoadParticle()
    {
        _explosionParticle = (Resources.Load("Particles/Explosion_Sprite") as GameObject).GetComponent<RecycleableAnimation>();
        _explosionParticle.CreateRecycler(true);

        _explosionParticleSmall = (Resources.Load("Particles/Explosion_Sprite_Small") as GameObject).GetComponent<RecycleableAnimation>();
        _explosionParticleSmall.CreateRecycler(true);
    }

    public static void FreeParticle()
    {
        _explosionParticle.DestroyRecycler();
        _explosionParticle = null;

        _explosionParticleSmall.DestroyRecycler();
        _explosionParticleSmall = null;
    }

    public static void CreateExplosion(Vector3 position, float radius, float force, Collider ignore = null, string sound = null)
    {
        // The mask adds distinct single bits, so the sum equals their bitwise OR.
        Collider[] explods = Physics.OverlapSphere(position, radius, (1 << 22) + (1 << 11) + (1 << 10) + (1 << 9) + (1 << 8));
        for(int i = 0; i < explods.Length; i++)
        {
            if(explods[i] == ignore)
            {
                continue;
            }

            // Each collider gets at most one handler, checked in this order; zombies receive a
            // tenth of the force.
            ZombieCollision z = explods[i].GetComponent<ZombieCollision>();
            if(z)
            {
                z.KillExpolosion(position, radius, force * 0.1f);
                continue;
            }

            ExplosionActivationNode node = explods[i].GetComponent<ExplosionActivationNode>();
            if (node)
            {
                node.Activate(position, radius, force);
                continue;
            }

            LevelGoalItemPuppy p = explods[i].GetComponent<LevelGoalItemPuppy>();
            if(p)
            {
                p.Explode();
            }
        }

        _explosionParticle.GetNext(position, Quaternion.identity);

        // A null or empty sound falls back to "explosion".
        if (string.IsNullOrEmpty(sound))
        {
            SFXManager.PlaySound("explosion");
        }
        else
        {
            SFXManager.PlaySound(sound);
        }
        CameraShake.Shake(new Vector2(2.0f, 2.0f), 0.3f);
        CameraScreenFlash.Flash(0.04f);

        if (onExplosion != null)
        {
            onExplosion.Invoke(position);
        }
    }

    /// <summary>
    /// Effects only: no colliders are affected and onExplosion is not raised.
    /// </summary>
    public static void CreateExplosionEffectSmall(Vector3 position)
    {
        _explosionParticleSmall.GetNext(position, Quaternion.identity);
        SFXManager.PlaySound("explosion");
        CameraShake.Shake(new Vector2(0.25f, 0.25f), 0.3f);
    }
}
