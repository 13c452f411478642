/*
 * Manages fire across a zombie's fire nodes. A flame contact lights the node nearest the contact
 * point, nodes report through OnNodeLit, and the zombie dies by fire once every node is lit.
 * Zombie calls Initialize in Awake and forwards death and revival so nodes follow the ragdoll or
 * body joints.
 */
using UnityEngine;
using System.Collections.Generic;

public class ZombieFire : MonoBehaviour {

	public Zombie zombie;
	public ZombieFireNode[] fireNodes;

	protected bool _lit;

	public void Initialize() {
		for(int i = 0; i < fireNodes.Length; i++) {
			fireNodes[i].Initialize(this);
		}
	}

	public void LightNearestNode(Vector3 point) {
		// Only the first contact picks a node; OnZombieRevived clears the flag.
		if(_lit) {
			return;
		}
		_lit = true;

		ZombieFireNode nearestNode = null;
		float nearestDist = float.MaxValue;
		for(int i = 0; i < fireNodes.Length; i++) {
			// Distance is measured to each node collider's bounds, not its centre.
			Vector3 p = fireNodes[i].GetComponent<Collider>().ClosestPointOnBounds(point);
			float mag = Vector3.SqrMagnitude(p - point);
			if(mag < nearestDist) {
				nearestDist = mag;
				nearestNode = fireNodes[i];
			}
		}
		nearestNode.OnFlameContact();
	}

	public void OnZombieKilled(Dictionary<string, ZombieRagdollJoint> joints) {
		for(int i = 0; i < fireNodes.Length; i++) {
			fireNodes[i].OnZombieKilled(joints);
		}
	}

	public void OnZombieRevived(Dictionary<string, ZombieJoint> joints) {
		_lit = false;
		for(int i = 0; i < fireNodes.Length; i++) {
			fireNodes[i].OnZombieRevived(joints);
		}
	}

	public void OnNodeLit() {
		int litCount = 0;
		for(int i = 0; i < fireNodes.Length; i++) {
			if(fireNodes[i].lit) {
				litCount++;
			}
		}

		// Fires only when every node reports lit and a zombie is assigned.
		if(litCount == fireNodes.Length && zombie) {
			zombie.KillFire();
		}
	}

	//From Unity
	public void SampleNodes() {
		// Rebuilds the node set from the ragdoll prefab: old nodes under the zombie are destroyed
		// immediately.
		ZombieRagdoll r = zombie.ragdollPrefab;
		if(!r) {
			return;
		}

		ZombieFireNode[] zombieFires = zombie.GetComponentsInChildren<ZombieFireNode>();
		for(int i = 0; i <zombieFires.Length; i++) {
			DestroyImmediate(zombieFires[i].gameObject);
		}
		Dictionary<string, ZombieJoint> organizedJoints = new Dictionary<string, ZombieJoint>(zombie.joints.Length);
		for(int i = 0; i < zombie.joints.Length; i++) {
			organizedJoints.Add(zombie.joints[i].jointName, zombie.joints[i]);
		}

		List<ZombieFireNode> _fireNodes = new List<ZombieFireNode>(10);

		Collider zCollider = zombie.GetComponent<Collider>();
		for(int i = 0; i < r.sections.Length; i++) {
			for(int j = 0; j < r.sections[i].ragdollJoints.Length; j++) {
				ZombieRagdollJoint joint = r.sections[i].ragdollJoints[j];
				Collider c = joint.GetComponent<Collider>();
				if(!c) {
					continue;
				}

				// A node is made only for ragdoll joints that have a collider and a matching
				// jointName on the zombie.
				if(!organizedJoints.ContainsKey(joint.jointName)) {
					continue;
				}

				GameObject nodeGo = new GameObject("fireNode_" + joint.jointName);
				ZombieFireNode fireNode = nodeGo.AddComponent<ZombieFireNode>();
				fireNode.CreateNode(joint, organizedJoints[joint.jointName].transform, c, zCollider);
				_fireNodes.Add(fireNode);
			}
		}

		// Linking runs in a separate pass after every node has been created.
		foreach(ZombieFireNode node in _fireNodes) {
			node.FindAttachedNodes();
		}

		fireNodes = _fireNodes.ToArray();
	}
}
