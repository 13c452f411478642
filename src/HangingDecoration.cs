/*
 * Puts one random sprite on each qualifying stretch of the grid. Each row is scanned for filled
 * cells inside the playable bounds whose preceding height rows are empty. Cells with an empty cell
 * in the next row go into groundAreas, the rest into ceilingAreas. Ground areas are cut to about
 * the widest sprite, and then CreateAreaSprites gives each area a random item that fits, reusing
 * one candidate list and one material.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class HangingDecorationItem {
	public Sprite sprite;
	/// <summary>
	/// below sets the vertical and depth offsets and is required for items placed in ceilingAreas.
	/// </summary>
	public bool below;
}

public class HangingDecoration : Decoration {

	public HangingDecorationItem[] items;

	public override void CreateData (LevelManager manager) {
		if (!shouldCreate) {
			return;
		}

		if (items.Length == 0) {
			return;
		}

		Grid grid = manager.grid;
		LevelBaseSettings settings = manager.spawnManager.settings;

		float smallestWidth = float.MaxValue;
		float smallestHeight = float.MaxValue;

		float largestWidth = 0f;

		for (int i = 0; i < items.Length; i++) {
			float w = items[i].sprite.rect.width / items[i].sprite.pixelsPerUnit;
			float h = items[i].sprite.rect.height / items[i].sprite.pixelsPerUnit;

			smallestWidth = Mathf.Min(w, smallestWidth);
			smallestHeight = Mathf.Min(h, smallestHeight);

			largestWidth = Mathf.Max(w, largestWidth);
		}

		int width = Mathf.FloorToInt(smallestWidth);
		int height = Mathf.FloorToInt(smallestHeight);

		// The bounds are centred on the origin, so cells whose position lies outside them are
		// never used.
		Bounds levelPlayableBounds = new Bounds(Vector3.zero, new Vector3(settings.physicalWidth, settings.physicalHeight, 1f));

		List<GridArea> groundAreas = new List<GridArea>(30);
		List<GridArea> ceilingAreas = new List<GridArea>(30);
		// Starting at row height keeps j−k at 0 or above; the last row is skipped because j+1 is
		// read.
		for (int j = height; j < grid.height - 1; j++) {
			int groundWidth = -1;
			int ceilingWidth = -1;

			for (int i = 0; i < grid.width; i++) {
				bool clearArea = true;
				clearArea &= levelPlayableBounds.Contains(GridUtils.PositionAtPoint(grid.width, grid.height, new GridPoint(i, j), grid.scale));

				clearArea &= grid[new GridPoint(i, j)] != GridSpaceOrientation.None;

				for (int k = 1; k <= height; k++) {
					clearArea &= grid[new GridPoint(i, j - k)] == GridSpaceOrientation.None;
					
					if (!clearArea) {
						break;
					}
				}
				
				bool ground = grid[new GridPoint(i, j + 1)] == GridSpaceOrientation.None;
				// Each cell either extends the current run or closes it, and ground and non-ground
				// runs are tracked separately.
				groundWidth = IncrementAreaWidth(groundAreas, ground && clearArea, i, j, groundWidth, width);
				ceilingWidth = IncrementAreaWidth(ceilingAreas, !ground && clearArea, i, j, ceilingWidth, width);
			}

			// Runs that reach the right edge are closed here, since no free cell ended them.
			IncrementAreaWidth(ceilingAreas, false, grid.width, j, ceilingWidth, width);

			if (groundWidth < width) {
				continue;
			}
			
			groundAreas.Add(new GridArea(new GridPoint(grid.width - groundWidth - 1, j), groundWidth, height));
		}

		SplitAreas(groundAreas, Mathf.Max(Mathf.FloorToInt(largestWidth), 1));

		Transform hangingsParent = new GameObject("hangings").transform;
		
		Material m = new Material(Shader.Find("Sprites/Default"));
		m.renderQueue = 5000;

		GRList<int> indicies = new GRList<int>(items.Length);

		CreateAreaSprites(groundAreas, indicies, grid, m, hangingsParent, false);
		CreateAreaSprites(ceilingAreas, indicies, grid, m, hangingsParent, true);
	}

	public override void Clear ()
	{
	}

	/// <summary>
	/// width is the run length minus one. Cells x 3..5 closed at x 6 store start 6−2−1 = 3 and
	/// width 2. Runs below neededWidth are dropped.
	/// </summary>
	protected int IncrementAreaWidth (List<GridArea> areas, bool occupied, int x, int y, int width, int neededWidth) {
		if (occupied) {
			return width + 1;
		}
		
		if (width < neededWidth) {
			return -1;
		}
		
		areas.Add(new GridArea(new GridPoint(x - width - 1, y), width, 1));
		return -1;
	}

	/// <summary>
	/// Only the original entries are visited: a split removes entry i, appends its pieces and
	/// lowers amount. For example width 10 and maxWidth 4 give pieces of 5 at +0 and +5, and the
	/// last piece takes any remainder. Areas narrower than maxWidth stay as they are.
	/// </summary>
	protected void SplitAreas (List<GridArea> areas, int maxWidth) {
		int amount = areas.Count;
		
		int i = 0;
		while (i < amount) { 
			GridArea current = areas[i];
			int amnt = current.width / maxWidth;

			if (amnt == 0) {
				i++;
				continue;
			}
			
			areas.RemoveAt(i);

			int offSplitted = (current.width - amnt * maxWidth) / amnt;
			int segmentWidth = maxWidth + offSplitted;
			
			for (int j = 0; j < amnt; j++) {
				GridArea group = new GridArea(new GridPoint(current.start.x + segmentWidth * j, current.start.y), segmentWidth, current.height);
				areas.Add(group);
			}

			GridArea n = areas[areas.Count - 1];
			n.width = n.width + (current.width - amnt * segmentWidth);

			areas[areas.Count - 1] = n;

			amount--;
		}
	}

	protected void CreateAreaSprites (List<GridArea> areas, GRList<int> inds, Grid grid, Material spritesMaterial, Transform hangingsParent, bool belowOnly) {
		foreach (GridArea area in areas) {
			for (int i = 0; i < items.Length; i++) {
				if (belowOnly && !items[i].below) {
					continue;
				}

				Rect r = items[i].sprite.rect;
				// An item fits when its width, floored to whole units, is at most the area width.
				if (Mathf.Floor(r.width / items[i].sprite.pixelsPerUnit) > area.width) {
					continue;
				}
				
				inds.Add(i);
			}

			if (inds.Count == 0) {
				continue;
			}

			HangingDecorationItem it = items[inds[Random.Range(0, inds.Count)]];

			float width = it.sprite.rect.width / it.sprite.pixelsPerUnit;
			float offY, offZ;

			if (it.below) {
				offY = -0.5f;
				offZ = -5.4f;
			}
			else {
				offY = 0.5f;
				offZ = -5.6f;
			}

			// left and right are the outermost positions that keep the sprite inside the area, and
			// the sprite lands at a random point between them.
			Vector3 left = GridUtils.PositionAtPoint(grid.width, grid.height, area.start, grid.scale) + new Vector3(0.5f * width - 0.5f, offY, offZ);
			Vector3 right = GridUtils.PositionAtPoint(grid.width, grid.height, new GridPoint(area.start.x + area.width, area.start.y), grid.scale) + new Vector3(-0.5f * width + 0.5f, offY, offZ);
			
			GameObject go = new GameObject("hanging_decoration");
			
			SpriteRenderer sr = go.AddComponent<SpriteRenderer>();
			sr.sprite = it.sprite;
			
			sr.sharedMaterial = spritesMaterial;
			
			go.transform.position = Vector3.Lerp(left, right, Random.Range(0f, 1f));
			go.transform.parent = hangingsParent;
			
			// Both calls share the candidate list, so it is emptied after each area.
			inds.Clear();
		}
	}
}
