/*
 * Spreads fire across a zombie's body through trigger nodes, each built by CreateNode from one
 * limb collider and made larger. FindAttachedNodes links each node to its nearby nodes in both
 * directions. OnFlameContact lights a node: it turns the trigger on, creates a flame box, tells
 * the owning ZombieFire, and 0.2 s later lights every connected node. While a node is lit,
 * anything entering its trigger gets Flame.OnFlameCollision. OnZombieKilled moves the node onto
 * the matching ragdoll joint and picks up that joint's section, whose burnValue the coroutine
 * raises over three seconds. OnZombieRevived moves the node back to the live skeleton and lowers
 * the burn again.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ZombieFireNode : MonoBehaviour
{
    /// <summary>
    /// CreateNode starts this list empty and AddSubNodes fills it in both directions. Lighting
    /// recurses through it, and the lit check in OnFlameContact stops the recursion from going
    /// round a cycle.
    /// </summary>
    public List<ZombieFireNode> connectedNodes;

    /// <summary>
    /// Box in the node's local space, set by CreateNode from the source collider, that gives the
    /// centre and size of the flame created when the node is lit.
    /// </summary>
    public Bounds flameBounds;

    /// <summary>
    /// Key into both the ragdoll joint and live joint dictionaries; a name that is not present
    /// makes OnZombieKilled and OnZombieRevived throw KeyNotFoundException.
    /// </summary>
    public string jointName;

    public Collider ignoreCollider;

    public ZombieFire zombieFire { get; protected set; }

    public bool lit { get; protected set; }

    public ZombieRagdollSection ragdollSection { get; protected set; }

    /// <summary>
    /// Unlit nodes ignore entries here; while dormant their collider is disabled anyway.
    /// </summary>
    protected void OnTriggerEnter(Collider c)
    {
        if (!lit) { return; }

        Flame.OnFlameCollision(transform.position, c);
    }

    /// <summary>
    /// Puts the node in its dormant state, with no trigger contacts until it is lit or the zombie
    /// dies; zombieFire must be set here before OnFlameContact reads it.
    /// </summary>
    public void Initialize(ZombieFire f)
    {
        GetComponent<Collider>().enabled = false;
        GetComponent<Rigidbody>().detectCollisions = false;

        zombieFire = f;
    }

    public void OnZombieKilled(Dictionary<string, ZombieRagdollJoint> joints)
    {
        ragdollSection = joints[jointName].section;

        Transform trans = transform;
        trans.parent = joints[jointName].transform;
        trans.localPosition = Vector3.zero;
        trans.localRotation = Quaternion.identity;

        // A lit node whose collider is already off has finished its three-second burn, so the new
        // section is shown fully burnt at once. A node still inside its coroutine keeps ramping
        // the section it just picked up.
        if (lit)
        {
            if (!GetComponent<Collider>().enabled)
            {
                ragdollSection.burnValue = 1;
            }
        }
        else
        {
            // An unlit node on a dead body turns its trigger on so flames can reach it. It ignores
            // lit nodes that still have active colliders, so those burning neighbours raise no
            // trigger contacts with it.
            Collider c = GetComponent<Collider>();
            c.enabled = true;
            GetComponent<Rigidbody>().detectCollisions = true;
        
            for (int i = 0; i < zombieFire.fireNodes.Length; i++)
            {
                if (!zombieFire.fireNodes[i].lit)
                {
                    continue;
                }

                Collider o = zombieFire.fireNodes[i].GetComponent<Collider>();
        
                if (!o.enabled)
                {
                    continue;
                }

                Physics.IgnoreCollision(c, o);
            }
        }
    }

    /// <summary>
    /// StopAllCoroutines halts a running LightConnectedNodes so it cannot write burnValue or change
    /// the collider after the revive.
    /// </summary>
    public void OnZombieRevived(Dictionary<string, ZombieJoint> joints)
    {
        Transform trans = transform;
        StopAllCoroutines();

        if (ragdollSection != null && lit)
        {
            // One-second eased tween that drives DoReverseBurn, taking the section's burn from 1
            // back down to 0.
            GoKitLite.instance.customAction(trans, 1, DoReverseBurn, 0, GoKitLiteEasing.Quadratic.EaseIn);
        }
        lit = false;
        GetComponent<Collider>().enabled = false;
        GetComponent<Rigidbody>().detectCollisions = false;

        trans.parent = joints[jointName].transform;
        trans.localPosition = Vector3.zero;
        trans.localRotation = Quaternion.identity;
        // Layer 20 is the same layer CreateNode gives unlit nodes; lighting sets 19.
        gameObject.layer = 20;
    }

    public void OnFlameContact()
    {
        // This early return also ends the recursion when connected nodes light each other back.
        if (lit) { return; }
        lit = true;

        Collider c = GetComponent<Collider>();
        c.enabled = true;
        GetComponent<Rigidbody>().detectCollisions = true;
        // If the ignore collider is active, only that one pair is excluded. Otherwise this node
        // ignores every unlit node whose trigger is on, which is the dead-body case set up by
        // OnZombieKilled.
        if (ignoreCollider != null && ignoreCollider.gameObject.activeInHierarchy)
        {
            Physics.IgnoreCollision(c, ignoreCollider);
        }
        else
        {
            for (int i = 0; i < zombieFire.fireNodes.Length; i++)
            {
                if (zombieFire.fireNodes[i].lit) { continue; }

                Collider o = zombieFire.fireNodes[i].GetComponent<Collider>();

                if (!o.enabled) { continue; }

                Physics.IgnoreCollision(c, o);
            }
        }

        gameObject.layer = 19;
        zombieFire.OnNodeLit();

        Flame.CreateBoxFlameNoCollision(transform, flameBounds.center, flameBounds.size, 3.25f, true);
        StartCoroutine(LightConnectedNodes());
    }

    /// <summary>
    /// Fire spreads one link every 0.2 s. The burn ramp runs only when the node has a section and
    /// that section is still unburnt (exactly 0). It starts at 0.05 and is set to 1 - (t - now) /
    /// 3, so 1.5 s in it reads 0.5. After three seconds the burn is forced to 1 and the trigger
    /// goes off, so a lit node stops sending flame collisions.
    /// </summary>
    protected IEnumerator LightConnectedNodes()
    {
        yield return new WaitForSeconds(0.2f);

        for (int i = 0; i < connectedNodes.Count; i++)
        {
            connectedNodes[i].OnFlameContact();
        }

        bool b = false;
        if (ragdollSection != null)
        {
            b = ragdollSection.burnValue == 0;
        }

        if (b)
        {
            ragdollSection.burnValue = 0.05f;
        }
        float t = Time.time + 3;
        float v;
        while (Time.time < t)
        {
            if (b)
            {
                v = (t - Time.time) / 3;
                if (ragdollSection != null)
                {
                    ragdollSection.burnValue = 1 - v;
                }

                yield return 0;
            }

            yield return 0;
        }

        if (ragdollSection != null)
        {
            ragdollSection.burnValue = 1;
        }

        // OnZombieKilled later reads this disabled state to tell that the burn has finished.
        GetComponent<Collider>().enabled = false;
        GetComponent<Rigidbody>().detectCollisions = false;
    }

    /// <summary>
    /// Tween callback where t runs from 0 to 1, so burnValue falls from 1 to 0; it does nothing if
    /// the node has no section.
    /// </summary>
    protected void DoReverseBurn(Transform trans, float t)
    {
        if (ragdollSection == null) { return; }

        ragdollSection.burnValue = 1 - t;
    }

    protected void OnFinishReverseBurn()
    {
        ragdollSection = null;
    }

    /// <summary>
    /// Builds a trigger 0.25 larger than the collider c, with a kinematic rigidbody so that trigger
    /// events fire. Only capsule, box and sphere colliders are handled; for any other type no
    /// collider is added and flameBounds is left as it was.
    /// </summary>
    public void CreateNode(ZombieRagdollJoint j, Transform parent, Collider c, Collider i)
    {
        ignoreCollider = i;

        transform.parent = parent;
        transform.localPosition = Vector3.zero;
        transform.localRotation = Quaternion.identity;

        Rigidbody R = gameObject.AddComponent<Rigidbody>();
        R.isKinematic = true;

        CapsuleCollider capsule = c as CapsuleCollider;
        if (capsule != null)
        {
            CapsuleCollider capsuleC = gameObject.AddComponent<CapsuleCollider>();
            capsuleC.center = capsule.center;
            capsuleC.height = capsule.height;
            capsuleC.direction = capsule.direction;
            capsuleC.radius = capsule.radius + 0.25f;
            capsuleC.isTrigger = true;

            // Flame box covers the whole capsule: length is the height, which already holds both
            // end caps, width is the diameter; height 1, radius 0.2 gives 1 by 0.4 by 0.4.
            float total = capsule.height;
            float o = capsule.radius * 2;
            Vector3 s;
            // Unity's capsule direction uses 0 for X, 1 for Y and 2 for Z; the long side of the
            // box follows that axis.
            switch (capsule.direction)
            {
                case 0:
                    s = new Vector3(total, o, o);
                    break;
                case 1:
                    s = new Vector3(o, total, o);
                    break;
                default:
                    s = new Vector3(o, o, total);
                    break;
            }

            flameBounds = new Bounds(capsuleC.center, s);
        }

        BoxCollider box = c as BoxCollider;
        if (box != null)
        {
            BoxCollider boxC = gameObject.AddComponent<BoxCollider>();
            boxC.center = box.center;
            // The box grows by 0.25 per axis in total, 0.125 on each side: a size of (1, 2, 1)
            // becomes (1.25, 2.25, 1.25), and the flame covers the padded box.
            boxC.size = box.size + new Vector3(0.25f, 0.25f, 0.25f);
            boxC.isTrigger = true;

            flameBounds = new Bounds(boxC.center, boxC.size);
        }

        SphereCollider sphere = c as SphereCollider;
        if (sphere != null)
        {
            SphereCollider sphereC = gameObject.AddComponent<SphereCollider>();
            sphereC.center = sphere.center;
            sphereC.radius = sphere.radius + 0.25f;
            sphereC.isTrigger = true;

            // Radius 0.5 is padded to 0.75, so the flame cube is 1.5 on each side.
            float total = sphereC.radius * 2;
            flameBounds = new Bounds(sphereC.center, new Vector3(total, total, total));
        }

        jointName = j.jointName;

        gameObject.layer = 20;
        connectedNodes = new List<ZombieFireNode>();
    }

    /// <summary>
    /// Call this once every node has been created and parented; calling it again adds duplicate
    /// links.
    /// </summary>
    public void FindAttachedNodes()
    {
        Transform parent = transform.parent;

        if (parent == null) { return; }

        AddSubNodes(parent);
    }

    /// <summary>
    /// At each level, if any direct child other than this node has a node, it links with the first
    /// such child and stops at that level. Only if none has a node does it recurse into each child.
    /// </summary>
    protected void AddSubNodes(Transform trans)
    {
        Transform t = transform;
        foreach (Transform child in trans)
        {
            if (child == t) { continue; }

            ZombieFireNode n = child.GetComponent<ZombieFireNode>();
            if (n == null) { continue; }

            connectedNodes.Add(n);
            n.connectedNodes.Add(this);
            return;
        }

        foreach (Transform child in trans)
        {
            if (child == t) { continue; }

            AddSubNodes(child);
        }
    }
}
