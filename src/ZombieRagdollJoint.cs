/*
 * A single ragdoll bone. On activation it copies its pose from the live joint with the same name
 * and stores that local pose. On reassembly it freezes its physics and tweens back to that pose
 * over 1.5 s.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class ZombieRagdollJoint : MonoBehaviour
{
    public string jointName;

    [HideInInspector]
    public ZombieRagdollSection section;

    protected Vector3 _defaultPosition;
    protected Vector3 _defaultRotation;

    public void Activate(Dictionary<string, ZombieJoint> joints)
    {
        if (!joints.ContainsKey(jointName))
        {
            // If the name is missing, the joint keeps whatever stored pose it had before.
            Debug.Log(jointName);    
            return;
        }

        Transform trans = joints[jointName].transform;
        Transform t = transform;
        t.position = trans.position;
        t.rotation = trans.rotation;
        // The local pose is recorded after copying the world pose, and Reassemble uses it as the
        // target.
        _defaultPosition = t.localPosition;
        _defaultRotation = t.localEulerAngles;
    }

    public void Reassemble(Dictionary<string, ZombieJoint> joints, Action callback)
    {
        Transform trans = transform;

        Rigidbody R = GetComponent<Rigidbody>();
        Collider C = GetComponent<Collider>();
        // Physics is stopped so it does not fight the tweens.
        if (R) { R.isKinematic = true; }
        if (C) { C.enabled = false; }

        GoKitLite.instance.localPositionTo(trans, 1.5f, _defaultPosition, 0, GoKitLiteEasing.Quadratic.EaseIn); 
        // Only the rotation tween carries the callback; both tweens last 1.5 s, so it also marks
        // the position tween as done.
        GoKitLite.instance.localRotationTo(trans, 1.5f, _defaultRotation, 0, GoKitLiteEasing.Quadratic.EaseIn).
            setCompletionHandler(callback);
    }
}
