// Stand-in for UnityEngine's art types (Shader, Material, Texture2D, Sprite, Mesh) (engine not available here): values only, nothing drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine.Experimental.Rendering
{
	public enum GraphicsFormat
	{
		None = 0
	}

	[Flags]
	public enum TextureCreationFlags
	{
		None = 0,
		MipChain = 1
	}
}

namespace UnityEngine
{
	public sealed class Shader : Object
	{
		static readonly Dictionary<string, Shader> s_Shaders = new Dictionary<string, Shader>();

		static Shader()
		{
			PlayerLoop.resetHooks += () => globalMaximumLOD = int.MaxValue;
		}

		internal Shader()
		{
		}

		public static int globalMaximumLOD { get; set; } = int.MaxValue;

		// Any name is found: one shader object per name.
		public static Shader Find(string name)
		{
			Shader shader;
			// Unity gives null for a name with no shader.
			if (!s_Shaders.TryGetValue(name, out shader) || shader == null)
			{
				shader = new Shader();
				shader.name = name;
				s_Shaders[name] = shader;
			}
			return shader;
		}

		/// <summary>
		/// Nothing is stored, unlike Unity, which sets the value for every shader.
		/// </summary>
		public static void SetGlobalVector(string name, Vector4 value)
		{
		}

		public static void WarmupAllShaders()
		{
		}
	}

	// Properties by name; unset colours read white (shaders default "_Color" to white), floats 0.
	public class Material : Object
	{
		[SerializeField] Shader m_Shader;
		[SerializeField] int m_CustomRenderQueue = -1;
		Dictionary<string, Color> _colors = new Dictionary<string, Color>();
		Dictionary<string, float> _floats = new Dictionary<string, float>();
		Dictionary<string, Texture> _textures = new Dictionary<string, Texture>();
		Dictionary<string, Vector2> _offsets = new Dictionary<string, Vector2>();
		Dictionary<string, Matrix4x4> _matrices = new Dictionary<string, Matrix4x4>();

		internal Material()
		{
		}

		public Material(Shader shader)
		{
			m_Shader = shader;
		}

		public Material(Material source)
		{
			name = source.name;
			m_Shader = source.m_Shader;
			m_CustomRenderQueue = source.m_CustomRenderQueue;
			_colors = new Dictionary<string, Color>(source._colors);
			_floats = new Dictionary<string, float>(source._floats);
			_textures = new Dictionary<string, Texture>(source._textures);
			_offsets = new Dictionary<string, Vector2>(source._offsets);
			_matrices = new Dictionary<string, Matrix4x4>(source._matrices);
		}

		public Color color
		{
			get { return GetColor("_Color"); }
			set { SetColor("_Color", value); }
		}

		public Texture mainTexture
		{
			get { return GetTexture("_MainTex"); }
			set { SetTexture("_MainTex", value); }
		}

		public Vector2 mainTextureOffset
		{
			get { return GetTextureOffset("_MainTex"); }
			set { SetTextureOffset("_MainTex", value); }
		}

		// The shader's queue (Geometry, 2000) unless one was set.
		public int renderQueue
		{
			get { return m_CustomRenderQueue >= 0 ? m_CustomRenderQueue : 2000; }
			set { m_CustomRenderQueue = value; }
		}

		public Color GetColor(string name)
		{
			Color value;
			return _colors.TryGetValue(name, out value) ? value : Color.white;
		}

		public void SetColor(string name, Color value)
		{
			_colors[name] = value;
		}

		public float GetFloat(string name)
		{
			float value;
			return _floats.TryGetValue(name, out value) ? value : 0f;
		}

		public void SetFloat(string name, float value)
		{
			_floats[name] = value;
		}

		public Texture GetTexture(string name)
		{
			Texture value;
			return _textures.TryGetValue(name, out value) ? value : null;
		}

		public void SetTexture(string name, Texture value)
		{
			_textures[name] = value;
		}

		public Vector2 GetTextureOffset(string name)
		{
			Vector2 value;
			return _offsets.TryGetValue(name, out value) ? value : Vector2.zero;
		}

		public void SetTextureOffset(string name, Vector2 value)
		{
			_offsets[name] = value;
		}

		public void SetMatrix(string name, Matrix4x4 value)
		{
			_matrices[name] = value;
		}
	}

	public class Texture : Object
	{
		[SerializeField] protected int m_Width;
		[SerializeField] protected int m_Height;

		public int width
		{
			get { return m_Width; }
		}

		public int height
		{
			get { return m_Height; }
		}
	}

	public enum TextureFormat
	{
		Alpha8 = 1,
		RGB24 = 3,
		RGBA32 = 4,
		ARGB32 = 5
	}

	public sealed class Texture2D : Texture
	{
		internal Texture2D()
		{
		}

		/// <summary>
		/// The format and mip-chain arguments are ignored.
		/// </summary>
		public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
		{
			m_Width = width;
			m_Height = height;
		}

		// Takes its size from PNG data; other data is refused.
		public bool LoadImage(byte[] data)
		{
			byte[] png = { 0x89, 0x50, 0x4E, 0x47 };
			// Only the size is read and no pixels are kept; JPEG data, which Unity also loads,
			// gives false here.
			if (data == null || data.Length < 24 || data[0] != png[0] || data[1] != png[1] || data[2] != png[2] || data[3] != png[3])
			{
				return false;
			}
			m_Width = data[16] << 24 | data[17] << 16 | data[18] << 8 | data[19];
			m_Height = data[20] << 24 | data[21] << 16 | data[22] << 8 | data[23];
			return true;
		}
	}

	public enum SpriteMeshType
	{
		FullRect = 0,
		Tight = 1
	}

	// A blank sprite is 100 x 100 pixels at 100 pixels per unit (one unit square), pivot at the centre.
	public sealed class Sprite : Object
	{
		[SerializeField] Texture2D m_Texture;
		[SerializeField] Rect m_Rect = new Rect(0f, 0f, 100f, 100f);
		[SerializeField] Vector2 m_Pivot = new Vector2(0.5f, 0.5f);
		[SerializeField] float m_PixelsToUnits = 100f;

		internal Sprite()
		{
		}

		/// <summary>
		/// The extrude and meshType arguments are ignored.
		/// </summary>
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f, uint extrude = 0, SpriteMeshType meshType = SpriteMeshType.Tight)
		{
			Sprite sprite = new Sprite();
			sprite.m_Texture = texture;
			sprite.m_Rect = rect;
			sprite.m_Pivot = pivot;
			sprite.m_PixelsToUnits = pixelsPerUnit;
			return sprite;
		}

		public Texture2D texture
		{
			get
			{
				if (m_Texture == null)
				{
					m_Texture = new Texture2D((int)m_Rect.width, (int)m_Rect.height, TextureFormat.RGBA32, false);
					m_Texture.name = name;
				}
				return m_Texture;
			}
		}

		public Rect rect
		{
			get { return m_Rect; }
		}

		public float pixelsPerUnit
		{
			get { return m_PixelsToUnits; }
		}

		public Bounds bounds
		{
			get
			{
				Vector3 size = new Vector3(m_Rect.width / m_PixelsToUnits, m_Rect.height / m_PixelsToUnits, 0f);
				return new Bounds(new Vector3((0.5f - m_Pivot.x) * size.x, (0.5f - m_Pivot.y) * size.y, 0f), size);
			}
		}
	}

	public struct CombineInstance
	{
		public Mesh mesh { get; set; }
		public int subMeshIndex { get; set; }
		public Matrix4x4 transform { get; set; }
	}

	public sealed class Mesh : Object
	{
		Vector3[] _vertices = new Vector3[0];
		int[] _triangles = new int[0];
		Vector2[] _uv = new Vector2[0];
		Vector2[] _uv2 = new Vector2[0];
		Color[] _colors = new Color[0];
		Bounds _bounds;

		public Mesh()
		{
		}

		public Vector3[] vertices
		{
			get { return (Vector3[])_vertices.Clone(); }
			set { _vertices = (Vector3[])(value ?? new Vector3[0]).Clone(); }
		}

		// Setting triangles recalculates the bounds, as in Unity.
		public int[] triangles
		{
			get { return (int[])_triangles.Clone(); }
			set
			{
				// Indices are not checked against the vertex count here, whereas Unity refuses
				// triangles that reach past the vertices.
				_triangles = (int[])(value ?? new int[0]).Clone();
				RecalculateBounds();
			}
		}

		public Vector2[] uv
		{
			get { return (Vector2[])_uv.Clone(); }
			set { _uv = (Vector2[])(value ?? new Vector2[0]).Clone(); }
		}

		public Vector2[] uv2
		{
			get { return (Vector2[])_uv2.Clone(); }
			set { _uv2 = (Vector2[])(value ?? new Vector2[0]).Clone(); }
		}

		public Color[] colors
		{
			get { return (Color[])_colors.Clone(); }
			set { _colors = (Color[])(value ?? new Color[0]).Clone(); }
		}

		public Bounds bounds
		{
			get { return _bounds; }
			set { _bounds = value; }
		}

		public void RecalculateBounds()
		{
			if (_vertices.Length == 0)
			{
				_bounds = new Bounds();
				return;
			}
			Bounds b = new Bounds(_vertices[0], Vector3.zero);
			foreach (Vector3 v in _vertices)
			{
				b.Encapsulate(v);
			}
			_bounds = b;
		}

		// Every instance's vertices (moved by its matrix) and triangles into this one mesh; sub-meshes are not kept apart.
		public void CombineMeshes(CombineInstance[] combine, bool mergeSubMeshes = true, bool useMatrices = true)
		{
			List<Vector3> vertices = new List<Vector3>();
			List<int> triangles = new List<int>();
			List<Vector2> uv = new List<Vector2>();
			List<Vector2> uv2 = new List<Vector2>();
			List<Color> colors = new List<Color>();
			foreach (CombineInstance ci in combine)
			{
				Mesh m = ci.mesh;
				if (m == null)
				{
					continue;
				}
				int start = vertices.Count;
				foreach (Vector3 v in m._vertices)
				{
					vertices.Add(useMatrices ? ci.transform.MultiplyPoint3x4(v) : v);
				}
				foreach (int i in m._triangles)
				{
					triangles.Add(start + i);
				}
				Append(uv, m._uv, m._vertices.Length, Vector2.zero);
				Append(uv2, m._uv2, m._vertices.Length, Vector2.zero);
				Append(colors, m._colors, m._vertices.Length, Color.white);
			}
			_vertices = vertices.ToArray();
			// A channel no part has stays empty.
			_uv = Array.Exists(combine, ci => ci.mesh != null && ci.mesh._uv.Length > 0) ? uv.ToArray() : new Vector2[0];
			_uv2 = Array.Exists(combine, ci => ci.mesh != null && ci.mesh._uv2.Length > 0) ? uv2.ToArray() : new Vector2[0];
			_colors = Array.Exists(combine, ci => ci.mesh != null && ci.mesh._colors.Length > 0) ? colors.ToArray() : new Color[0];
			this.triangles = triangles.ToArray();
		}

		static void Append<T>(List<T> to, T[] values, int count, T blank)
		{
			for (int i = 0; i < count; i++)
			{
				to.Add(i < values.Length ? values[i] : blank);
			}
		}
	}
}
