using UnityEngine;
using System.Collections.Generic;

public class HangingSolidDecoration : Decoration
{
	public Sprite[] items;
	
	public HangingSolidDecoration()
		: base()
    {
    }
	
	/// <summary>
	/// Scans the grid row by row for runs of solid blocks with open space beneath and at least the
	/// smallest sprite's height of solid above, then hangs one random sprite in each run.
	/// </summary>
	public override void CreateData(LevelManager manager)
	{
		if (!shouldCreate) return;
		if (items.Length == 0) return;

		Grid grid = manager.grid;
		LevelBaseSettings settings = manager.spawnManager.settings;

		float minWidth = float.MaxValue;
		float minHeight = float.MaxValue;
		float largestWidth = 0f;

		for (int i = 0; i < items.Length; i++)
		{
			float w = items[i].rect.width / items[i].pixelsPerUnit;
			float h = items[i].rect.height / items[i].pixelsPerUnit;

			minWidth = Mathf.Min(w, minWidth);
			minHeight = Mathf.Min(h, minHeight);
			largestWidth = Mathf.Max(w, largestWidth);
		}

		int minWidthInt = Mathf.FloorToInt(minWidth);
		int minHeightInt = Mathf.FloorToInt(minHeight);

		Bounds playBounds = new Bounds(Vector3.zero, new Vector3(settings.physicalWidth, settings.physicalHeight, 1f));

		List<GridArea> areas = new List<GridArea>(30);

		// Starts at the smallest sprite height so the blocks checked above never go below row
		// zero; the last row is skipped because the row below is read.
		for (int y = minHeightInt; y < (grid.height - 1); y++)
		{
			int currentArea = -1;

			for (int x = 0; x < grid.width; x++)
			{
				// Determine if this is a valid spot
				bool valid = true;

				// In bounds
				valid &= playBounds.Contains(GridUtils.PositionAtPoint(grid.width, grid.height, new GridPoint(x, y), grid.scale));

				// There is a solid block at this point
				valid &= (grid[new GridPoint(x, y)] != GridSpaceOrientation.None);

				// There is nothing at the point below
				valid &= (grid[new GridPoint(x, y + 1)] == GridSpaceOrientation.None);

				// Solid blocks above
				for (int i = 1; i <= minHeightInt; i++)
				{
					valid &= (grid[new GridPoint(x, y -  i)] != GridSpaceOrientation.None);
					if (!valid)
					{
						break;
					}
				}
				
				if (valid) // Spot found
				{
					// currentArea counts cells in the run minus one, so a run of 3 valid cells
					// leaves it at 2.
					currentArea++;
				}
				else // Spot not found
				{
					// A run is kept only when currentArea reaches the smallest sprite width; the
					// run starts at x - currentArea - 1 because x is the first invalid cell.
					if (currentArea < minWidthInt) // Area not wide enough
					{
						// Reset if there's not enough space
						currentArea = -1;
					}
					else // Area wide enough
					{
						// Add
						areas.Add(new GridArea(new GridPoint(x - currentArea - 1, y), currentArea, minHeightInt));
						// Reset
						currentArea = -1;
					}
				}
			}

			// Closes a run that reaches the right edge, which the loop never sees end.
			if (currentArea >= minWidthInt) // Area wide enough
			{
				areas.Add(new GridArea(new GridPoint(grid.width - currentArea - 1, y), currentArea, minHeightInt));
			}
		}

		// Runs longer than twice the widest sprite (at least one unit) are cut up so long ledges
		// get several decorations.
		SplitAreas(areas, Mathf.Max(Mathf.FloorToInt(largestWidth), 1) * 2);

		Transform parent = new GameObject("hangingsSolid").transform;
		Material mat = new Material(Shader.Find("Sprites/Default"));
		// A render queue of 5000 draws these after the regular geometry.
		mat.renderQueue = 5000;

		GRList<int> availableImages = new GRList<int>(items.Length);

		foreach (GridArea area in areas)
		{
			// Determine available images
			for (int i = 0; i < items.Length; i++)
			{
				// Only sprites whose whole-unit width fits the run are candidates; the list is
				// cleared after each run.
				if (Mathf.Floor(items[i].rect.width / items[i].pixelsPerUnit) > area.width) continue;
				availableImages.Add(i);
			}

			if (availableImages.Count == 0)
			{
				continue;
			}

			Sprite image = items[availableImages[Random.Range(0, availableImages.Count)]];

			float width = image.rect.width / image.pixelsPerUnit;
			// Start and end are inset by half the sprite width so a sprite placed anywhere between
			// them stays inside the run.
			Vector3 start = GridUtils.PositionAtPoint(grid.width, grid.height, area.start, grid.scale) + new Vector3(0.5f * width - 0.5f, 0.5f, -5.6f);
			Vector3 end = GridUtils.PositionAtPoint(grid.width, grid.height, new GridPoint(area.start.x + area.width, area.start.y), grid.scale) + new Vector3(-0.5f * width + 0.5f, 0.5f, -5.6f);

			GameObject hangingImage = new GameObject("hanging_decoration");
			SpriteRenderer imageRenderer = hangingImage.AddComponent<SpriteRenderer>();
			imageRenderer.sprite = image;
			imageRenderer.sharedMaterial = mat;
			hangingImage.transform.position = Vector3.Lerp(start, end, Random.Range(0f, 1f));
			hangingImage.transform.parent = parent;

			availableImages.Clear();
		}
	}

	public override void Clear()
	{ }

	/// <summary>
	/// Replaces each area at least maxWidth wide with equal segments appended at the list end;
	/// count drops by one per removal so appended segments are never split again.
	/// </summary>
	protected void SplitAreas(List<GridArea> areas, int maxWidth)
	{
		int count = areas.Count;
		int i = 0;

		while (i < count)
		{
			// Split area if it's too large
			GridArea area = areas[i];

			int maxSegments = area.width / maxWidth;
			if (maxSegments == 0)
			{
				i++;
				continue;
			}

			// Things get complicated
			// Start by removing this one
			areas.RemoveAt(i);

			// Calculate the width of each
			int padWidth = (area.width - maxSegments * maxWidth) / maxSegments;
			int newSegWidth = maxWidth + padWidth;

			// Add all new segments
			for (int j = 0; j < maxSegments; j++)
			{
				GridArea newArea = new GridArea(new GridPoint(area.start.x + newSegWidth * j, area.start.y), newSegWidth, area.height);
				areas.Add(newArea);
			}

			// Pad the last one
			GridArea lastArea = areas[areas.Count - 1];
			lastArea.width += area.width - maxSegments * newSegWidth;
			areas[areas.Count - 1] = lastArea;

			// Modify references
			count--;
		}
	}
}
