using UnityEngine;
using System;

public class InputCamera : MonoBehaviour, IComparable
{
	public LayerMask			collisionLayers;
	public bool					catchAllInputs;
	public bool					horizontalSwiping;
	public bool					verticalSwiping;
	public int					depth;
	public int					allowedInputs;

	public Camera				attachedCamera		{ get; protected set; }

	public bool inputEnabled
	{
		get
		{
			// Input is accepted only while the component is enabled and the object is active in
			// the hierarchy.
			return enabled && gameObject.activeInHierarchy;
		}
	}

	void Start()
	{
		attachedCamera = GetComponent<Camera>();
		InputManager.AddCamera(this);
	}

	void OnDestroy()
	{
		InputManager.RemoveCamera(this);
	}

	// higher depth sorts first, ties are ordered by name
	public int CompareTo(object obj)
	{
		// Null and non-camera objects sort before every camera.
		if(obj == null) return -1;

		InputCamera other = obj as InputCamera;
		if(other == null) return -1;

		if(depth > other.depth) return -1;
		if(depth < other.depth) return 1;

		// Equal depths fall back to current-culture string order of names. Identical names compare
		// as equal.
		return name.CompareTo(other.name);
	}
}
