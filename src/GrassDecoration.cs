/*
 * Builds one mesh of grass quads on flat ground. A candidate cell is empty, has empty left and
 * right neighbours and three filled cells in row j−1, is not in the first or last column, and
 * passes a coin flip. Counting the candidates first lets the vertex, triangle and UV arrays be
 * sized exactly. The quads then go into one foliage object with grassMaterial.
 */
using UnityEngine;

public class GrassDecoration : Decoration {

	public Material grassMaterial;

	public float scale = 1f;

	public override void CreateData (LevelManager manager) {
		if (!shouldCreate) {
			return;
		}

		Grid grid = manager.grid;

		bool[][] choices = new bool[grid.width][];
		int amount = 0;
		
		for (int i = 0; i < choices.Length; i++) {
			choices[i] = new bool[grid.height];
			
			if (i == 0) {
				continue;
			}
			
			for (int j = 1; j < choices[i].Length; j++) {
				// Skips a row the previous column already took, so no two chosen cells sit side by
				// side.
				if (choices[i - 1][j]) {
					continue;
				}
				
				if (grid[new GridPoint(i, j)] != GridSpaceOrientation.None) {
					continue;
				}
				
				// The last column has no i+1 neighbour.
				if (i == choices.Length - 1) {
					continue;
				}
				
				if (grid[new GridPoint(i - 1, j)] != GridSpaceOrientation.None) {
					continue;
				}
				
				if (grid[new GridPoint(i + 1, j)] != GridSpaceOrientation.None) {
					continue;
				}
				
				if (grid[new GridPoint(i, j - 1)] == GridSpaceOrientation.None) {
					continue;
				}
				
				if (grid[new GridPoint(i - 1, j - 1)] == GridSpaceOrientation.None) {
					continue;
				}
				
				if (grid[new GridPoint(i + 1, j - 1)] == GridSpaceOrientation.None) {
					continue;
				}

				if (Random.Range(0, 2) == 0) {
					continue;
				}
				
				choices[i][j] = true;
				amount++;
			}
		}
		
		Vector3[] verticies = new Vector3[4 * amount];
		
		int index = 0;
		for (int i = 0; i < choices.Length; i++) {
			for (int j = 0; j < choices[i].Length; j++) {
				if (!choices[i][j]) {
					continue;
				}

				Vector3 pos = GridUtils.PositionAtPoint(grid.width, grid.height, new GridPoint(i, j), 1f) - new Vector3(0f, 0.55f, 5.4f);
				// Height is 1.5–3.5 times scale, and the width equals the height because wid is
				// half of it.
				float height = Random.Range(1.5f * scale, 3.5f * scale);
				float wid = height * 0.5f;

				int inc = index * 4;
				
				// Vertex order is bottom-left, bottom-right, top-left, top-right; the triangles
				// (0,2,3) and (0,3,1) rely on this order.
				verticies[inc] = pos + new Vector3(-wid, 0f, 0f);
				verticies[inc + 1] = pos + new Vector3(wid, 0f, 0f);
				verticies[inc + 2] = pos + new Vector3(-wid, height, 0f);
				verticies[inc + 3] = pos + new Vector3(wid, height, 0f);
				
				index++;
			}
		}
		
		int[] tris = new int[6 * amount];
		
		for (int i = 0; i < amount; i++) {
			int offset = i * 6;
			int start = i * 4;
			
			tris[offset] = start;
			tris[offset + 1] = start + 2;
			tris[offset + 2] = start + 3;
			
			tris[offset + 3] = start;
			tris[offset + 4] = start + 3;
			tris[offset + 5] = start + 1;
		}
		
		Vector2[] uvs = new Vector2[verticies.Length];
		
		for (int i = 0; i < amount; i++) {
			bool flip = Random.Range(0, 2) == 0;
			
			int index2 = i * 4;

			// Picks one quarter of the texture and mirrors it on a coin flip. For example flip
			// false with randomPoint (0.5, 0) maps u from 1 at the left to 0.5 at the right, and v
			// from 0 to 0.49, just inside the quarter.
			Vector2 randomPoint = new Vector2(Random.Range(0, 2) != 0 ? 0.5f : 0f, Random.Range(0, 2) != 0 ? 0.5f : 0f);
			
			uvs[index2] = new Vector2(flip ? 0f : 0.5f, 0f) + randomPoint;
			uvs[index2 + 1] = new Vector2(flip ? 0.5f : 0f, 0f) + randomPoint;
			uvs[index2 + 2] = new Vector2(flip ? 0f : 0.5f, 0.49f) + randomPoint;
			uvs[index2 + 3] = new Vector2(flip ? 0.5f : 0f, 0.49f) + randomPoint;
		}
		
		Mesh grass = new Mesh();
		grass.vertices = verticies;
		grass.triangles = tris;
		grass.uv = uvs;
		grass.RecalculateBounds();

		GameObject segGo = new GameObject("foliage");
		segGo.AddComponent<MeshFilter>().sharedMesh = grass;
		
		segGo.AddComponent<MeshRenderer>().sharedMaterial = grassMaterial;

		Debug.Log("created");
	}

	public override void Clear ()
	{
	}
}
