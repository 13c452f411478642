// Stand-in for UnityEngine's renderers, MeshFilter and TextMesh (engine not available here): values only, nothing drawn.
using System;

namespace UnityEngine
{
	public class Renderer : Component
	{
		[SerializeField] Material[] m_Materials = new Material[0];
		[NonSerialized] bool _instanced;

		// Reading material gives this renderer its own copy of the shared one, as in Unity.
		public Material material
		{
			get
			{
				if (!_instanced && sharedMaterial != null)
				{
					Material copy = new Material(sharedMaterial);
					copy.name = sharedMaterial.name + " (Instance)";
					SetFirst(copy);
					_instanced = true;
				}
				return sharedMaterial;
			}
			set
			{
				SetFirst(value);
				_instanced = true;
			}
		}

		public Material sharedMaterial
		{
			get { return m_Materials.Length > 0 ? m_Materials[0] : null; }
			set
			{
				SetFirst(value);
				_instanced = false;
			}
		}

		// A new array each time: a copied renderer may share the old one.
		void SetFirst(Material m)
		{
			Material[] materials = m_Materials.Length > 0 ? (Material[])m_Materials.Clone() : new Material[1];
			materials[0] = m;
			m_Materials = materials;
		}

		internal virtual Bounds localBounds
		{
			get { return new Bounds(); }
		}

		// The world box around the local bounds' corners.
		public Bounds bounds
		{
			get
			{
				Bounds local = localBounds;
				Vector3 c = local.center, e = local.extents;
				Bounds world = new Bounds(transform.TransformPoint(c), Vector3.zero);
				for (int i = 0; i < 8; i++)
				{
					world.Encapsulate(transform.TransformPoint(c + new Vector3((i & 1) != 0 ? e.x : -e.x, (i & 2) != 0 ? e.y : -e.y, (i & 4) != 0 ? e.z : -e.z)));
				}
				return world;
			}
		}

		// Seen when active and the main camera has the bounds' centre in front of it and on screen.
		public bool isVisible
		{
			get
			{
				Camera cam = Camera.main;
				if (cam == null || !gameObject.activeInHierarchy)
				{
					return false;
				}
				Vector3 p = cam.WorldToScreenPoint(bounds.center);
				return p.z > 0f && p.x >= 0f && p.x <= Screen.width && p.y >= 0f && p.y <= Screen.height;
			}
		}
	}

	public class MeshRenderer : Renderer
	{
		internal override Bounds localBounds
		{
			get
			{
				MeshFilter filter = GetComponent<MeshFilter>();
				return filter != null && filter.sharedMesh != null ? filter.sharedMesh.bounds : new Bounds();
			}
		}
	}

	public class SkinnedMeshRenderer : Renderer
	{
	}

	public sealed class SpriteRenderer : Renderer
	{
		[SerializeField] Sprite m_Sprite;
		[SerializeField] Color m_Color = Color.white;

		public Sprite sprite
		{
			get { return m_Sprite; }
			set { m_Sprite = value; }
		}

		public Color color
		{
			get { return m_Color; }
			set { m_Color = value; }
		}

		internal override Bounds localBounds
		{
			get { return m_Sprite != null ? m_Sprite.bounds : new Bounds(); }
		}
	}

	public sealed class LineRenderer : Renderer
	{
		[SerializeField] Color m_StartColor = Color.white;
		[SerializeField] Color m_EndColor = Color.white;

		public void SetColors(Color start, Color end)
		{
			m_StartColor = start;
			m_EndColor = end;
		}
	}

	public sealed class TrailRenderer : Renderer
	{
	}

	public sealed class MeshFilter : Component
	{
		[SerializeField] Mesh m_Mesh;
		[NonSerialized] bool _own;

		public Mesh sharedMesh
		{
			get { return m_Mesh; }
			set
			{
				m_Mesh = value;
				_own = false;
			}
		}

		// The first read gives this filter its own copy of the shared mesh (or a new one), as in Unity.
		public Mesh mesh
		{
			get
			{
				if (!_own)
				{
					Mesh copy = m_Mesh != null ? Instantiate(m_Mesh) : new Mesh();
					copy.name = m_Mesh != null ? m_Mesh.name + " Instance" : "";
					m_Mesh = copy;
					_own = true;
				}
				return m_Mesh;
			}
			set
			{
				m_Mesh = value;
				_own = true;
			}
		}
	}

	public sealed class TextMesh : Component
	{
		[SerializeField] string m_Text = "";

		public string text
		{
			get { return m_Text; }
			set { m_Text = value; }
		}
	}
}
