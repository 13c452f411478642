/*
 * Hangs random sprites in empty inner corners of the level grid. The smallest sprite, floored to
 * whole cells, sets a box that must fit in empty space beside a filled row and column. Each inner
 * empty cell is tested for a corner opening toward either side. About half of the matching
 * corners, chosen by a coin flip, get a sprite under a new hangingsSolid object that shares one
 * material.
 */
using UnityEngine;
using System.Collections.Generic;

public class CornerDecoration : Decoration {

	public Sprite[] items;
	
	public override void CreateData (LevelManager manager) {
		if (!shouldCreate) {
			return;
		}

		if (items.Length == 0) {
			return;
		}

		Grid grid = manager.grid;

		float smallestWidth = float.MaxValue;
		float smallestHeight = float.MaxValue;
		
		float largestWidth = 0f;
		
		for (int i = 0; i < items.Length; i++) {
			float w = items[i].rect.width / items[i].pixelsPerUnit;
			float h = items[i].rect.height / items[i].pixelsPerUnit;
			
			smallestWidth = Mathf.Min(w, smallestWidth);
			smallestHeight = Mathf.Min(h, smallestHeight);
			
			largestWidth = Mathf.Max(w, largestWidth);
		}
		
		// The box size comes from the smallest sprite; for example 2.7×3.2 units floors to 2×3
		// cells.
		int width = Mathf.FloorToInt(smallestWidth);
		int height = Mathf.FloorToInt(smallestHeight);
		
		List<Vector3> leftCorners = new List<Vector3>(50);
		List<Vector3> rightCorners = new List<Vector3>(50);

		// Border cells are skipped, so the neighbour read at start ± 1 in ExploreCorner stays on
		// the grid.
		for (int i = 1; i < grid.width - 1; i++) {
			for (int j = 1; j < grid.height - 1; j++) {
				if (grid[new GridPoint(i, j)] != GridSpaceOrientation.None) {
					continue;
				}

				// A positive xAmount puts the wall column at x−1 and the box toward higher x; a
				// negative one mirrors this. Both use −height, so the box spans y−height..y under
				// a filled row at y+1.
				bool leftFit = ExploreCorner(grid, new GridPoint(i, j), width, -height);
				bool rightFit = ExploreCorner(grid, new GridPoint(i, j), -width, -height);
				
				if (leftFit) {
					leftCorners.Add(GridUtils.PositionAtPoint(grid.width, grid.height, new GridPoint(i, j), grid.scale) + new Vector3(-0.5f, 0.5f, 0f) * grid.scale);
				}

				if (rightFit) {
					rightCorners.Add(GridUtils.PositionAtPoint(grid.width, grid.height, new GridPoint(i, j), grid.scale) + new Vector3(0.5f, 0.5f, 0f) * grid.scale);
				}
			}
		}

		Transform hangingsParent = new GameObject("hangingsSolid").transform;

		Material m = new Material(Shader.Find("Sprites/Default"));
		m.renderQueue = 5000;

		for (int i = 0; i < leftCorners.Count; i++) {
			CreateHangingDecoration(hangingsParent, m, leftCorners[i], true);
		}

		for (int i = 0; i < rightCorners.Count; i++) {
			CreateHangingDecoration(hangingsParent, m, rightCorners[i], false);
		}
	}

	protected void CreateHangingDecoration (Transform parent, Material m, Vector3 position, bool flip) {
		// A coin flip skips half of the candidate corners.
		if (Random.Range(0, 2) == 0) {
			return;
		}

		GameObject go = new GameObject("hanging_decoration");

		SpriteRenderer renderer = go.AddComponent<SpriteRenderer>();
		renderer.sprite = items[Random.Range(0, items.Length)];
		
		renderer.sharedMaterial = m;
		
		Transform t = renderer.transform;
		t.parent = parent;
		
		t.position = position;
		
		if (flip) {
			// Left corners are mirrored on x.
			t.localScale = new Vector3(-1f, 1f, 1f);
		}
	}

	/// <summary>
	/// Bounds are inclusive, so the box is one cell larger than the amounts. For example width 2
	/// and height 3 at (5,7) with xAmount 2 need (4,8), row 8 at x 5..7 and column 4 at y 4..7
	/// filled, and x 5..7, y 4..7 empty.
	/// </summary>
	protected bool ExploreCorner (Grid grid, GridPoint start, int xAmount, int yAmount) {
		int xMulti = xAmount <= 0 ? 1 : -1;
		int yMulti = yAmount <= 0 ? 1 : -1;
		
		if (!GridOrientationUtils.CheckFilled(grid[new GridPoint(start.x + xMulti, start.y + yMulti)])) {
			return false;
		}
		
		int minX;
		int maxX;
		if (xAmount > 0) {
			minX = start.x;
			maxX = start.x + xAmount;
			
			// Only the far edge can leave the grid, because the near edge is start itself.
			if (maxX >= grid.width) {
				return false;
			}
		}
		else {
			minX = start.x + xAmount;
			maxX = start.x;
			
			if (minX < 0) {
				return false;
			}
		}
		
		int minY;
		int maxY;
		if (yAmount > 0) {
			minY = start.y;
			maxY = start.y + yAmount;
			
			if (maxY >= grid.height) {
				return false;
			}
		}
		else {
			minY = start.y + yAmount;
			maxY = start.y;
			
			if (minY < 0) {
				return false;
			}
		}

		for (int i = minX; i <= maxX; i++) {
			if (!GridOrientationUtils.CheckFilled(grid[new GridPoint(i, start.y + yMulti)])) {
				return false;
			}
		}

		for (int j = minY; j <= maxY; j++) {
			if (!GridOrientationUtils.CheckFilled(grid[new GridPoint(start.x + xMulti, j)])) {
				return false;
			}
		}
		
		for (int i = minX; i <= maxX; i++) {
			for (int j = minY; j <= maxY; j++) {
				if (grid[new GridPoint(i, j)] != GridSpaceOrientation.None) {
					return false;
				}
			}
		}

		return true;
	}

	public override void Clear ()
	{
	}
}
