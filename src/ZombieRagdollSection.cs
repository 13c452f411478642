/*
 * One limb group of the ragdoll, with its own skinned renderer, its joints, an optional
 * CharacterJoint that can break, and material state for burning and fading. Initialize adds its
 * joints to the ragdoll's name map and builds a transition material that blends the default and
 * burnt textures. burnValue switches the renderer between the default, transition and burnt
 * materials. Activate and Explode pose the joints from the live skeleton and hand them to physics,
 * and the point-based Activate remembers the body nearest the impact for Hit. Reassemble counts
 * the joints' callbacks and reports once all of them are back.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class ZombieRagdollSection : MonoBehaviour
{
    public int detachOdds;
    public CharacterJoint attachedJoint;
    public bool head;
    public SkinnedMeshRenderer skinnedRenderer;

    public ZombieRagdollJoint[] ragdollJoints;
    public Transform attachedTransform;

    protected float _burnValue;
    /// <summary>
    /// Clamped to the range 0 to 1. At 0 the renderer shows the default material, at 1 the burnt
    /// one, and in between the transition material driven by _TransitionValue. The first check uses
    /// the old value, so leaving an endpoint switches to the transition material; for example, 0 to
    /// 0.3 ends on the transition material. Initialize must run before this is set.
    /// </summary>
    public float burnValue
    {
        get
        {
            return _burnValue;
        }

        set
        {
            if (_burnValue <= 0 || _burnValue >= 1)
            {
                skinnedRenderer.sharedMaterial = _transitionMaterial;
            } 

            _burnValue = Mathf.Clamp(value, 0, 1);
            _transitionMaterial.SetFloat("_TransitionValue", _burnValue); 

            if (_burnValue >= 1)
            {
                skinnedRenderer.sharedMaterial = _burnMaterial;
            }
            
            if (_burnValue <= 0)
            {
                skinnedRenderer.sharedMaterial = _defaultMaterial;
            }
        }
    }

    protected Transform _transform;
    protected Transform attachedTransformParent;

    protected Vector3 _hitPoint;
    protected Rigidbody _hitRigidbody;

    protected Material _defaultMaterial;
    protected Material _burnMaterial;
    protected Material _transitionMaterial;

    protected Material _fadeMaterial;

    protected Action _reassembleCallback;
    protected int _reassembleCounter;

    /// <summary>
    /// Moves attachedTransform under this section so it follows the section, and saves its old
    /// parent so a detachment can put it back.
    /// </summary>
    protected virtual void Awake()
    {
        _transform = transform;
        if (attachedTransform)
        {
            attachedTransformParent = attachedTransform.parent;
            attachedTransform.parent = _transform;
        }
    }

    public void Initialize(Dictionary<string, ZombieRagdollJoint> joints, Material bM, Material fM)
    {
        _defaultMaterial = skinnedRenderer.sharedMaterial;
        _burnMaterial = bM;
        _fadeMaterial = fM;

        // Shader.Find returns null if the shader is not included in the build.
        _transitionMaterial = new Material(Shader.Find("Hidden/Burn_Transition"));
        _transitionMaterial.SetTexture("_MainTex", skinnedRenderer.material.mainTexture);
        _transitionMaterial.SetTexture("_SecondTex", _burnMaterial.mainTexture);
        _transitionMaterial.SetColor("_Color", skinnedRenderer.material.color);
        for (int i = 0; i < ragdollJoints.Length; i++)
        {
            joints.Add(ragdollJoints[i].jointName, ragdollJoints[i]);
            ragdollJoints[i].section = this;
        }
    }

    /// <summary>
    /// Returns the smallest squared distance from the point to any joint collider's bounds, or
    /// infinity if none is found. Every body with a collider gets a velocity change of force × 0.1.
    /// </summary>
    public float Activate(Dictionary<string, ZombieJoint> joints, Vector3 point, Vector3 force)
    {
        var dist = float.PositiveInfinity;
        for (int i = 0; i < ragdollJoints.Length; i++)
        {
            ragdollJoints[i].Activate(joints);
            Rigidbody R = ragdollJoints[i].GetComponent<Rigidbody>();
            if (!R) { continue; }

            Collider c = R.GetComponent<Collider>();
            if (!c) { continue; }

            Vector3 closest = c.ClosestPointOnBounds(point);
            float d = Vector3.SqrMagnitude(point - closest);

            if (d < dist)
            {
                _hitPoint = closest;
                _hitRigidbody = R;
                dist = d;
            }
            R.isKinematic = false;
            R.detectCollisions = true;
            R.WakeUp();

            R.AddForce(force * 0.1f, ForceMode.VelocityChange);
        }

        return dist;
    }

    public void Activate(Dictionary<string, ZombieJoint> joints)
    {
        for (int i = 0; i < ragdollJoints.Length; i++)
        {
            ragdollJoints[i].Activate(joints);
            Rigidbody R = ragdollJoints[i].GetComponent<Rigidbody>();
            if (!R) { continue; }

            R.isKinematic = false;
            R.detectCollisions = true;
            R.WakeUp();
        }
    }

    public void Explode(Dictionary<string, ZombieJoint> joints, Vector3 point, float radius, float force, Color color)
    {
        bool detach = false;
        for (int i = 0; i < ragdollJoints.Length; i++)
        {
            ragdollJoints[i].Activate(joints);
            Rigidbody R = ragdollJoints[i].GetComponent<Rigidbody>();
            if (!R) { continue; }

            Collider c = R.GetComponent<Collider>();
            if (!c) { continue; }

            Vector3 closest = c.ClosestPointOnBounds(point);
            float dist = Vector3.Distance(point, closest);

            // Only the first joint within half the radius breaks the joint: with radius 4, a joint
            // 1.5 away detaches the limb and one 2.5 away does not.
            if (!detach && attachedJoint != null && dist < radius * 0.5f)
            {
                detach = true;
                Destroy(attachedJoint);

                if (attachedTransform)
                {
                    // Destroy only takes effect at the end of the frame, so
                    // attachedJoint.transform can still be read here. Blood is placed on both
                    // sides of the break.
                    BloodMist.CreateBlood(attachedJoint.transform, attachedJoint.transform.InverseTransformPoint(attachedTransform.position), color);
                    BloodMist.CreateBlood(attachedTransform, Vector3.zero, color);
                    attachedTransform.parent = attachedTransformParent;
                }
            }
        }

        for (int i = 0; i < ragdollJoints.Length; i++)
        {
            Rigidbody R = ragdollJoints[i].GetComponent<Rigidbody>();
            if (!R) { continue; }
            R.isKinematic = false;
            R.detectCollisions = true;
            R.WakeUp();

            // Pushes each body away from the blast and adds 2 upward; for example, force 5 gives 5
            // away plus 2 up as a velocity change.
            R.AddForce((R.position - point).normalized * force + new Vector3(0, 2, 0), ForceMode.VelocityChange);
        }
    }

    /// <summary>
    /// The integer Random.Range excludes its upper bound, so detachOdds 4 draws 0 to 3 and detaches
    /// 25% of the time, while 1 always detaches. _hitRigidbody comes from the point-based Activate,
    /// which must run first.
    /// </summary>
    public void Hit(Vector3 force, Color c)
    {
        if (attachedJoint && UnityEngine.Random.Range(0, detachOdds) == 0)
        {
            attachedJoint.connectedBody.AddForceAtPosition(force, _hitPoint, ForceMode.VelocityChange);
            Destroy(attachedJoint);

            if (attachedTransform)
            {
                BloodMist.CreateBlood(attachedJoint.transform, attachedJoint.transform.InverseTransformPoint(attachedTransform.position), c);
                BloodMist.CreateBlood(attachedTransform, Vector3.zero, c);
                attachedTransform.parent = attachedTransformParent;
            }
        }

        _hitRigidbody.AddForceAtPosition(force, _hitPoint, ForceMode.VelocityChange);

        Transform hitTransform = _hitRigidbody.transform;
        BloodEffect.CreateBlood(hitTransform, hitTransform.InverseTransformPoint(_hitPoint), force.normalized, c);
    }

    public void Reassemble(Dictionary<string, ZombieJoint> joints, Action callback)
    {
        _reassembleCallback = callback;
        _reassembleCounter = 0;
        // Only the fade material is reset here; a burnt material stays as it is.
        if (skinnedRenderer.sharedMaterial == _fadeMaterial)
        {
            skinnedRenderer.sharedMaterial = _defaultMaterial;
        }
        for (int i = 0; i < ragdollJoints.Length; i++)
        {
            ragdollJoints[i].Reassemble(joints, OnPieceReassembled);
        }
    }

    protected void OnPieceReassembled()
    {
        _reassembleCounter++;

        // Calls the section's callback once every joint has finished its tween.
        if (_reassembleCounter < ragdollJoints.Length) { return; }

        Action call = _reassembleCallback;
        _reassembleCallback = null;

        if (call != null)
        {
            call();
        }
    }

    public void BeginFade()
    {
        // Every section shares one fade material, so the ragdoll can fade them all with a single
        // value.
        skinnedRenderer.sharedMaterial = _fadeMaterial;
    }

    public void EndFade()
    {
        // Returns to the default material even if the section was burnt.
        skinnedRenderer.sharedMaterial = _defaultMaterial;
    }
}
