// Stand-in for UnityEngine's Transform and RectTransform (engine not available here): hierarchy and space conversions.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum Space
	{
		World = 0,
		Self = 1
	}

	public class Transform : Component, IEnumerable
	{
		internal Vector3 _localPosition;
		internal Quaternion _localRotation = Quaternion.identity;
		internal Vector3 _localScale = Vector3.one;
		[NonSerialized] internal Transform _parent;
		[NonSerialized] internal readonly List<Transform> _children = new List<Transform>();

		public Transform parent
		{
			get { return _parent; }
			// Unity logs a warning when a RectTransform is reparented through this property and
			// suggests SetParent with worldPositionStays false. This stub reparents silently and
			// keeps the world position, as SetParent(value, true) does.
			set { SetParent(value, true); }
		}

		public void SetParent(Transform p)
		{
			SetParent(p, true);
		}

		public void SetParent(Transform p, bool worldPositionStays)
		{
			if (ReferenceEquals(p, _parent))
			{
				return;
			}
			if (p != null && p.IsChildOf(this))
			{
				Debug.LogError("SetParent: " + name + " cannot become a child of its own descendant " + p.name);
				return;
			}
			Vector3 pos = position;
			Quaternion rot = rotation;
			Vector3 scale = lossyScale;
			RectTransform rt = this as RectTransform;
			Vector2 anchored = rt != null ? rt.anchoredPosition : Vector2.zero;
			List<GameObject> was = _go.activeInHierarchy ? PlayerLoop.ActiveTree(_go) : null;
			if (_parent != null)
			{
				_parent._children.Remove(this);
			}
			_parent = p;
			if (p != null)
			{
				p._children.Add(this);
			}
			if (worldPositionStays)
			{
				position = pos;
				rotation = rot;
				Vector3 ps = p != null ? p.lossyScale : Vector3.one;
				_localScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
			}
			else if (rt != null)
			{
				rt.anchoredPosition = anchored;
			}
			PlayerLoop.HierarchyChanged(_go, was);
		}

		static float Div(float a, float b)
		{
			return b == 0f ? 0f : a / b;
		}

		public int childCount
		{
			get { return _children.Count; }
		}

		public IEnumerator GetEnumerator()
		{
			// Enumerates a copy of the child list taken at the call, so reparenting children
			// inside the loop skips none of them. Unity's enumerator reads the live children by
			// index, so removing one during the loop can skip the next.
			return _children.ToArray().GetEnumerator();
		}

		public bool IsChildOf(Transform p)
		{
			for (Transform t = this; t != null; t = t._parent)
			{
				if (ReferenceEquals(t, p))
				{
					return true;
				}
			}
			return false;
		}

		// A descendant by "a/b/c" names, inactive ones included.
		public Transform Find(string n)
		{
			Transform t = this;
			foreach (string part in n.Split('/'))
			{
				Transform next = null;
				foreach (Transform child in t._children)
				{
					if (child._go._name == part)
					{
						next = child;
						break;
					}
				}
				if (next == null)
				{
					return null;
				}
				t = next;
			}
			return t;
		}

		public Vector3 localPosition
		{
			get { return _localPosition; }
			set { _localPosition = value; }
		}

		public Quaternion localRotation
		{
			get { return _localRotation; }
			set { _localRotation = value; }
		}

		public Vector3 localScale
		{
			get { return _localScale; }
			set { _localScale = value; }
		}

		public Vector3 localEulerAngles
		{
			get { return _localRotation.eulerAngles; }
			set { _localRotation = Quaternion.Euler(value); }
		}

		public Vector3 position
		{
			get { return _parent == null ? _localPosition : _parent.TransformPoint(_localPosition); }
			set { _localPosition = _parent == null ? value : _parent.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return _parent == null ? _localRotation : _parent.rotation * _localRotation; }
			set { _localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value; }
		}

		public Vector3 eulerAngles
		{
			get { return rotation.eulerAngles; }
			set { rotation = Quaternion.Euler(value); }
		}

		public Vector3 lossyScale
		{
			get { return _parent == null ? _localScale : Vector3.Scale(_parent.lossyScale, _localScale); }
		}

		public Vector3 forward
		{
			get { return rotation * Vector3.forward; }
			set { rotation = Quaternion.LookRotation(value); }
		}

		public Vector3 up
		{
			get { return rotation * Vector3.up; }
			set { rotation = Quaternion.FromToRotation(Vector3.up, value); }
		}

		public Vector3 right
		{
			get { return rotation * Vector3.right; }
			set { rotation = Quaternion.FromToRotation(Vector3.right, value); }
		}

		public Matrix4x4 localToWorldMatrix
		{
			get
			{
				Matrix4x4 local = Matrix4x4.TRS(_localPosition, _localRotation, _localScale);
				return _parent == null ? local : _parent.localToWorldMatrix * local;
			}
		}

		public Matrix4x4 worldToLocalMatrix
		{
			get { return localToWorldMatrix.inverse; }
		}

		public Vector3 TransformPoint(Vector3 position)
		{
			return localToWorldMatrix.MultiplyPoint3x4(position);
		}

		public Vector3 TransformPoint(float x, float y, float z)
		{
			return TransformPoint(new Vector3(x, y, z));
		}

		public Vector3 InverseTransformPoint(Vector3 position)
		{
			return worldToLocalMatrix.MultiplyPoint3x4(position);
		}

		public Vector3 TransformDirection(Vector3 direction)
		{
			return rotation * direction;
		}

		public void Translate(Vector3 translation, Space relativeTo = Space.Self)
		{
			position += relativeTo == Space.World ? translation : TransformDirection(translation);
		}
	}

	// Keeps its layout values; rect comes from the parent rect, anchors, sizeDelta and pivot.
	public sealed class RectTransform : Transform
	{
		internal Vector2 _anchorMin = new Vector2(0.5f, 0.5f);
		internal Vector2 _anchorMax = new Vector2(0.5f, 0.5f);
		internal Vector2 _sizeDelta = new Vector2(100f, 100f);
		internal Vector2 _pivot = new Vector2(0.5f, 0.5f);

		public Rect rect
		{
			get
			{
				Vector2 ps = ParentRect().size;
				Vector2 size = new Vector2(ps.x * (_anchorMax.x - _anchorMin.x) + _sizeDelta.x, ps.y * (_anchorMax.y - _anchorMin.y) + _sizeDelta.y);
				return new Rect(-_pivot.x * size.x, -_pivot.y * size.y, size.x, size.y);
			}
		}

		Rect ParentRect()
		{
			RectTransform p = _parent as RectTransform;
			return p != null ? p.rect : new Rect(0f, 0f, 0f, 0f);
		}

		// Where the anchors put the pivot inside the parent rect.
		Vector2 AnchorReference()
		{
			Rect p = ParentRect();
			return new Vector2(p.x + p.width * (_anchorMin.x + (_anchorMax.x - _anchorMin.x) * _pivot.x),
				p.y + p.height * (_anchorMin.y + (_anchorMax.y - _anchorMin.y) * _pivot.y));
		}

		public Vector2 anchoredPosition
		{
			get
			{
				Vector2 r = AnchorReference();
				return new Vector2(_localPosition.x - r.x, _localPosition.y - r.y);
			}
			set
			{
				Vector2 r = AnchorReference();
				_localPosition = new Vector3(value.x + r.x, value.y + r.y, _localPosition.z);
			}
		}

		public Vector2 anchorMin
		{
			get { return _anchorMin; }
			set { Vector2 a = anchoredPosition; _anchorMin = value; anchoredPosition = a; }
		}

		public Vector2 anchorMax
		{
			get { return _anchorMax; }
			set { Vector2 a = anchoredPosition; _anchorMax = value; anchoredPosition = a; }
		}

		public Vector2 pivot
		{
			get { return _pivot; }
			set { Vector2 a = anchoredPosition; _pivot = value; anchoredPosition = a; }
		}

		public Vector2 sizeDelta
		{
			get { return _sizeDelta; }
			set { _sizeDelta = value; }
		}

		public Vector2 offsetMin
		{
			get
			{
				Vector2 a = anchoredPosition;
				return new Vector2(a.x - _sizeDelta.x * _pivot.x, a.y - _sizeDelta.y * _pivot.y);
			}
			set
			{
				Vector2 o = offsetMin;
				Vector2 d = new Vector2(value.x - o.x, value.y - o.y);
				Vector2 a = anchoredPosition;
				_sizeDelta = new Vector2(_sizeDelta.x - d.x, _sizeDelta.y - d.y);
				anchoredPosition = new Vector2(a.x + d.x * (1f - _pivot.x), a.y + d.y * (1f - _pivot.y));
			}
		}

		public Vector2 offsetMax
		{
			get
			{
				Vector2 a = anchoredPosition;
				return new Vector2(a.x + _sizeDelta.x * (1f - _pivot.x), a.y + _sizeDelta.y * (1f - _pivot.y));
			}
			set
			{
				Vector2 o = offsetMax;
				Vector2 d = new Vector2(value.x - o.x, value.y - o.y);
				Vector2 a = anchoredPosition;
				_sizeDelta = new Vector2(_sizeDelta.x + d.x, _sizeDelta.y + d.y);
				anchoredPosition = new Vector2(a.x + d.x * _pivot.x, a.y + d.y * _pivot.y);
			}
		}
	}
}
