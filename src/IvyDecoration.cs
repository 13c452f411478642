using UnityEngine;

public class IvyDecoration : Decoration
{
	// Use this to define a material to create grass
	public Material grassMaterial;

	public IvyDecoration()
		: base()
    {
    }

	/// <summary>
	/// Picks random solid blocks with solid neighbours left and right and open space above, then
	/// builds one quad per pick into a single mesh.
	/// </summary>
	public override void CreateData(LevelManager manager)
	{
		Grid grid = manager.grid;

		bool[][] probeData = new bool[grid.width][];
		int probeCount = 0;
		
		// Determine probable grass spots
		for (int x = 0; x < probeData.Length; x++)
		{
			probeData[x] = new bool[grid.height];
			// Column zero and the last column are never used because their left and right
			// neighbours are read.
			if (x == 0) continue;

			// Rows zero and the last row are skipped so the block above can be read.
			for (int y = 1; y < (probeData[x].Length - 1); y++)
			{
				// Don't allow grass directly next to grass on the left
				if (probeData[x - 1][y]) continue;
				
				// Check current block
				if (grid[new GridPoint(x, y)] == GridSpaceOrientation.None) continue;

				// Check preceding 1 block
				if (x == (probeData.Length - 1)) continue;
				if (grid[new GridPoint(x - 1, y)] == GridSpaceOrientation.None) continue;

				// Check next block
				if (grid[new GridPoint(x + 1, y)] == GridSpaceOrientation.None) continue;

				// Check above block
				if (grid[new GridPoint(x, y + 1)] != GridSpaceOrientation.None) continue;

				// 50/50 chance of adding block
				if (Random.Range(0, 2) == 0) continue;

				// Add grass block
				probeData[x][y] = true;
				probeCount++;
			}
		}

		// Use probe data to create vertices
		Vector3[] vertices = new Vector3[probeCount * 4];
		// Vertices are filled in the same column-major order as the probe pass, so block i always
		// owns vertices 4i to 4i+3.
		int currentBlock = 0;

		for (int x = 0; x < probeData.Length; x++)
		{
			for (int y = 0; y < probeData[x].Length; y++)
			{
				// Check probe data
				if (!probeData[x][y]) continue;

				// Grid scale 1 is used here, not grid.scale; the top edge sits 0.55 above the
				// block centre and the quad hangs down from it.
				Vector3 center = GridUtils.PositionAtPoint(grid.width, grid.height, new GridPoint(x, y), 1f) + new Vector3(0f, 0.55f, -9f);
				float height = Random.Range(3.5f, 5.5f);
				float width = height * 0.5f;

				int vIndex = currentBlock * 4;

				vertices[vIndex] = center + new Vector3(-width, -height, 0f);
				vertices[vIndex + 1] = center + new Vector3(width, -height, 0f);
				vertices[vIndex + 2] = center + new Vector3(-width, 0f, 0f);
				vertices[vIndex + 3] = center + new Vector3(width, 0f, 0f);

				currentBlock++;
			}
		}

		// Mesh triangles
		int[] triangles = new int[probeCount * 6];

		for (int i = 0; i < probeCount; i++)
		{
			int tIndex = i * 6;
			int vIndex = i * 4;
			// Two triangles per quad: bottom-left, top-left, top-right and bottom-left, top-right,
			// bottom-right.
			triangles[tIndex] = vIndex;
			triangles[tIndex + 1] = vIndex + 2;
			triangles[tIndex + 2] = vIndex + 3;
			triangles[tIndex + 3] = vIndex;
			triangles[tIndex + 4] = vIndex + 3;
			triangles[tIndex + 5] = vIndex + 1;
		}

		// Mesh UVs
		Vector2[] uvs = new Vector2[vertices.Length];
		
		for (int i = 0; i < probeCount; i++)
		{
			bool flip = Random.Range(0, 2) == 0;
			int vIndex = i * 4;
			// The texture is read as a 2 by 2 atlas: each quad picks one random quarter and may be
			// mirrored horizontally.
			Vector2 offset = new Vector2(Random.Range(0, 2) != 0 ? 0.5f : 0f, Random.Range(0, 2) != 0 ? 0.5f : 0f);
			uvs[vIndex] = new Vector2(flip ? 0f : 0.5f, 0f) + offset;
			uvs[vIndex + 1] = new Vector2(flip ? 0.5f : 0f, 0f) + offset;
			// 0.49 instead of 0.5 keeps sampling from bleeding into the neighbouring quarter.
			uvs[vIndex + 2] = new Vector2(flip ? 0f : 0.5f, 0.49f) + offset;
			uvs[vIndex + 3] = new Vector2(flip ? 0.5f : 0f, 0.49f) + offset;
		}

		// Use vertices, triangles to create mesh
		Mesh mesh = new Mesh();
		mesh.vertices = vertices;
		mesh.triangles = triangles;
		mesh.uv = uvs;
		mesh.RecalculateBounds();

		// Create object to display foliage with renderer
		GameObject go = new GameObject("foliage");
		MeshFilter mFilter = go.AddComponent<MeshFilter>();
		mFilter.sharedMesh = mesh;

		MeshRenderer mRenderer = go.AddComponent<MeshRenderer>();
		mRenderer.sharedMaterial = grassMaterial;
		Debug.Log("created");
	}

	public override void Clear()
	{ }
}
