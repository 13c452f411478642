/*
 * Controls a zombie's ragdoll body from the moment it spawns until it is removed. Each Activate
 * and Explode call first runs Initialize, which builds the joint-name map from the sections and
 * removes any holiday hats that are out of season. It then detaches the ragdoll and hands the live
 * skeleton's joints to every section, which copies the pose and lets physics take over. After
 * that, FadeOut fades the shared material over 0.4 s and deactivates the object. Reassemble
 * instead tweens every section back and calls a callback once all have reported, and Release
 * destroys the object.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Collections;

public class ZombieRagdoll : MonoBehaviour
{
    /// <summary>
    /// Filled by each section's Initialize; if two joints share a name, Dictionary.Add throws.
    /// </summary>
    public Dictionary<string, ZombieRagdollJoint> joints { get; protected set; }

    public ZombieRagdollSection[] sections;

    public Material burnMaterial;
    public Material fadeMaterial;
    /// <summary>
    /// A single copy shared by every section, so one _Fade value fades the whole body.
    /// </summary>
    protected Material _fadeMaterialInstance;

    public GameObject christmasHat;
    public GameObject easterHat;

    public float recycleTime = 5;

    /// <summary>
    /// Kept so that Reassemble can stop a fade that is in progress.
    /// </summary>
    protected GoKitLite.TweenReference _fadeTween;

    protected Texture _defaultTexture;
    protected Texture _burnTexture;

    protected Action _reassembleCallback;
    protected int _reassembleCounter;

    public void Initialize()
    {
        _fadeMaterialInstance = Instantiate(fadeMaterial);
        _defaultTexture = fadeMaterial.mainTexture;
        _burnTexture = burnMaterial.mainTexture;
        joints = new Dictionary<string, ZombieRagdollJoint>();
        for (int i = 0; i < sections.Length; i++)
        {
            sections[i].Initialize(joints, burnMaterial, _fadeMaterialInstance);
        }

        if (!Holidays.isChristmas && christmasHat)
        {
            Destroy(christmasHat.gameObject);
            christmasHat = null;
        }

        if (!Holidays.isEaster && easterHat)
        {
            Destroy(easterHat.gameObject);
            easterHat = null;
        }
    }

    /// <summary>
    /// Hits the section whose closest joint collider is nearest the impact, measured as squared
    /// distance. For example, distances of 0.04 and 0.01 pick the second section; on a tie the
    /// earlier section wins.
    /// </summary>
    public void Activate(Dictionary<string, ZombieJoint> joints, Vector3 point, Vector3 force, Color c)
    {
        Initialize();

        gameObject.SetActive(true);
        transform.parent = null;
        float dist = float.MaxValue;
        int index = 0;
        float f;
        for (int i = 0; i < sections.Length; i++)
        {
            f = sections[i].Activate(joints, point, force);
            if (f < dist)
            {
                dist = f;
                index = i;
            }
        }

        sections[index].Hit(force, c);
        if (sections[index].head)
        {
            SZ3Achievements.HeadshotZombie();
        }
    }

    public void Activate(Dictionary<string, ZombieJoint> joints)
    {
        Initialize();

        gameObject.SetActive(true);
        transform.parent = null;
        for (int i = 0; i < sections.Length; i++)
        {
            sections[i].Activate(joints);
        }
    }

    public void Explode(Dictionary<string, ZombieJoint> joints, Vector3 point, float radius, float force, Color c)
    {
        Initialize();

        gameObject.SetActive(true);
        transform.parent = null;
        for (int i = 0; i < sections.Length; i++)
        {
            sections[i].Explode(joints, point, radius, force, c);
        }
    }

    public void Reassemble(Dictionary<string, ZombieJoint> joints, Action callback)
    {
        // Stops any fade so that it cannot deactivate the object halfway through reassembly.
        _fadeTween.stop(false);

        gameObject.SetActive(true);
        _reassembleCallback = callback;
        _reassembleCounter = 0;
        for (int i = 0; i < sections.Length; i++)
        {
            sections[i].Reassemble(joints, OnSectionReassembled);
        }
    }

    /// <summary>
    /// An inactive ragdoll, such as one that has finished fading, is destroyed at once; an active
    /// one waits in Recycle.
    /// </summary>
    public void Release()
    {
        if (!gameObject.activeSelf)
        {
            Destroy(gameObject);
            return;
        }

        StartCoroutine(Recycle());
    }

    protected IEnumerator Recycle()
    {
        // Checks every 0.5 s and destroys the object once no section's renderer is visible to any
        // camera, or once it is deactivated.
        while (gameObject.activeSelf)
        {
            bool visible = false;
            for (int i = 0; i < sections.Length; i++)
            {
                if (sections[i].skinnedRenderer.isVisible)
                {
                    visible = true;
                    break;
                }
            }
            if (!visible) { break; }

            yield return new WaitForSeconds(0.5f);
        }

        Destroy(gameObject);
    }

    public void FadeOut()
    {
        // Only section 0 decides the texture: a burn above 0.5 uses the burnt texture.
        _fadeMaterialInstance.mainTexture = sections[0].burnValue > 0.5f ? _burnTexture : _defaultTexture; 
        _fadeMaterialInstance.SetFloat("_Fade", 1);

        for (int i = 0; i < sections.Length; i++)
        {
            sections[i].BeginFade();
        }

        _fadeTween = GoKitLite.instance.customAction(transform, 0.4f, DoFade, 0, GoKitLiteEasing.Quadratic.EaseOut).
            setCompletionHandler(OnFadeFinished).getReference();
    }

    /// <summary>
    /// As t goes from 0 to 1, _Fade goes from 1 to 0.
    /// </summary>
    protected void DoFade(Transform trans, float t)
    {
        _fadeMaterialInstance.SetFloat("_Fade", 1 - t);
    }

    protected void OnFadeFinished(Transform trans)
    {
        // Puts back the default materials before deactivating, so a later reuse does not start
        // with the fade material.
        for (int i = 0; i < sections.Length; i++)
        {
            sections[i].EndFade();
        }

        gameObject.SetActive(false);
    }

    protected void OnSectionReassembled()
    {
        _reassembleCounter++;

        // Waits until every section has reported, then clears the callback before calling it, so
        // it runs only once. The object is destroyed afterwards.
        if (_reassembleCounter < sections.Length) { return; }

        Action call = _reassembleCallback;
        _reassembleCallback = null;

        if (call != null)
        {
            call();
        }

        Destroy(gameObject);
    }
}
