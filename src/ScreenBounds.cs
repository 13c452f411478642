using UnityEngine;
using System;

/// <summary>
/// The play area seen from one firing point: the firing point's segment and the ones after it on
/// screen, the level's full height. Two colliders on the given layer stand just outside its left
/// and right edges, so shots bounce off the sides of the screen.
/// </summary>
public class ScreenBounds
{
	public const float colliderDepth = 30f;

	public Bounds bounds;

	protected LevelBaseSettings _settings;
	protected BoxCollider[] _colliders;

	public ScreenBounds(LevelBaseSettings s, int layer)
	{
		_settings = s;
		_colliders = new BoxCollider[2];
		for (int i = 0; i < _colliders.Length; i++)
		{
			GameObject go = new GameObject("screen_bounds");
			go.layer = layer;
			_colliders[i] = go.AddComponent<BoxCollider>();
			_colliders[i].size = new Vector3(1f, s.physicalPlayAreaHeight, colliderDepth);
		}
		FrameFiringPoint(new GridPoint(0, 0));
	}

	public bool collidersActive
	{
		set
		{
			for (int i = 0; i < _colliders.Length; i++)
			{
				if (_colliders[i] != null)
					_colliders[i].enabled = value;
			}
		}
	}

	/// <summary>
	/// Moves the bounds and the side colliders onto the screen of the firing point at p. Example:
	/// with segmentWidth 11 and scale 2, a point in column 23 is in segment 2, whose left edge lies
	/// 44 units right of the level's left edge.
	/// </summary>
	public void FrameFiringPoint(GridPoint p)
	{
		int segment = Mathf.Clamp(p.x / _settings.segmentWidth, 0, Mathf.Max(_settings.segments - _settings.segmentsPerScreen, 0));
		float left = -_settings.physicalWidth * 0.5f + segment * _settings.physicalSegmentWidth;
		Vector3 size = new Vector3(_settings.physicalPlayAreaWidth, _settings.physicalPlayAreaHeight, 1f);
		bounds = new Bounds(new Vector3(left + size.x * 0.5f, 0f, 0f), size);

		if (_colliders[0] != null)
			_colliders[0].transform.position = new Vector3(bounds.min.x - 0.5f, 0f, 0f);
		if (_colliders[1] != null)
			_colliders[1].transform.position = new Vector3(bounds.max.x + 0.5f, 0f, 0f);
	}

	/// <summary>
	/// Puts the camera under parent, which takes the place of the camera, centred on the screen of
	/// the firing point at gridIndex and sized to show its full height.
	/// </summary>
	public void FrameCamera(int gridIndex, Camera cam, Transform parent)
	{
		FrameFiringPoint(GridUtils.IndexToPoint(_settings.width, _settings.height, gridIndex));

		Transform camTransform = cam.transform;
		parent.position = new Vector3(bounds.center.x, bounds.center.y, camTransform.position.z);
		camTransform.parent = parent;
		camTransform.localPosition = Vector3.zero;
		cam.orthographicSize = bounds.extents.y;
	}

	/// <summary>
	/// Moves the bounds at once and the camera parent over duration seconds; onFinish follows the
	/// move.
	/// </summary>
	public void AnimateToFiringPoint(Transform cameraParent, int gridIndex, float duration, Func<float, float, float> ease, Action onFinish)
	{
		FrameFiringPoint(GridUtils.IndexToPoint(_settings.width, _settings.height, gridIndex));

		Vector3 target = new Vector3(bounds.center.x, bounds.center.y, cameraParent.position.z);
		GoKitLite.instance.positionTo(cameraParent, duration, target, 0f, ease).setCompletionHandler(onFinish);
	}

	public void DestroyColliders()
	{
		for (int i = 0; i < _colliders.Length; i++)
		{
			if (_colliders[i] != null)
				UnityEngine.Object.DestroyImmediate(_colliders[i].gameObject);
			_colliders[i] = null;
		}
	}
}
