/*
 * Lays background fence pieces along long open stretches that rest on solid cells. Grid cells,
 * PassthroughPlatform spans and Wall rectangles under the manager are merged into one occupancy
 * map. Free cells sitting on an occupied cell or on row 0, with the next ten rows free, become
 * pole candidates. Horizontal runs of candidates long enough for a 14-unit piece become GridAreas,
 * and each is filled with parallax_fence instances.
 */
using UnityEngine;
using System.Collections.Generic;

public class FenceDecoration : Decoration {

	public override void CreateData (LevelManager manager) {
		Grid grid = manager.grid;

		bool[][] occupied = new bool[grid.width][];
		for (int i = 0; i < occupied.Length; i++) {
			occupied[i] = new bool[grid.height];
			for (int j = 0; j < occupied[i].Length; j++) {
				occupied[i][j] = grid[new GridPoint(i, j)] != GridSpaceOrientation.None;
			}
		}

		PassthroughPlatform[] passthrough = manager.GetComponentsInChildren<PassthroughPlatform>();
		for (int i = 0; i < passthrough.Length; i++) {
			// Moves the centre back by half the width minus half a cell to reach the leftmost
			// cell; for example width 4 shifts by 1.5. Cells off the grid are skipped.
			GridPoint start = GridUtils.PointAtPosition(grid.width, grid.height, passthrough[i].transform.position - new Vector3(passthrough[i].width * 0.5f - 0.5f, 0f, 0f), false, 1f);

			for (int j = 0; j < passthrough[i].width; j++) {
				int x = start.x + j;

				if (x >= grid.width || x < 0) {
					continue;
				}

				if (start.y >= grid.height || start.y < 0) {
					continue;
				}

				occupied[x][start.y] = true;
			}
		}

		Wall[] walls = manager.GetComponentsInChildren<Wall>();
		for (int i = 0; i < walls.Length; i++) {
			GridPoint start = GridUtils.PointAtPosition(grid.width, grid.height, walls[i].transform.position - new Vector3(walls[i].width * 0.5f - 0.5f, walls[i].height * 0.5f - 0.5f, 0f), false, 1f);

			for (int j = 0; j < walls[i].width; j++) {
				int x = start.x + j;

				for (int k = 0; k < walls[i].height; k++) {
					int y = start.y + k;

					if (x >= grid.width || x < 0) {
						continue;
					}
					
					if (y >= grid.height || y < 0) {
						continue;
					}
					
					occupied[x][y] = true;
				}
			}
		}


		bool[][] poles = new bool[grid.width][];
		for (int i = 0; i < poles.Length; i++) {
			poles[i] = new bool[grid.height];

			for (int j = 0; j < poles[i].Length; j++) {
				if (occupied[i][j]) {
					continue;
				}

				// Row j−1 must be occupied, except on row 0.
				if (j > 0 && !occupied[i][j - 1]) {
					continue;
				}

				bool clear = true;
				// Needs rows j..j+9 free; near the top edge only the rows that exist are checked.
				for (int k = 0; k < 10; k++) {
					if (j + k >= grid.height) {
						break;
					}

					if (occupied[i][j + k]) {
						clear = false;
						break;
					}
				}

				if (!clear) {
					continue;
				}

				poles[i][j] = true;
			}
		}

		List<GridArea> poleAreas = new List<GridArea>(30);

		for (int i = 0; i < grid.height; i++) {
			// segmentWidth is the run length minus one. A run of 15 x 0..14 closed at x 15 is
			// stored from x 15−14−1 = 0 with width 14.
			int segmentWidth = -1;

			for (int j = 0; j < grid.width; j++) {
				if (poles[j][i]) {
					segmentWidth++;
					continue;
				}

				if (segmentWidth < 14) {
					segmentWidth = -1;
				}
				else {
					GridArea area = new GridArea(new GridPoint(j - segmentWidth - 1, i), segmentWidth, 1);
					poleAreas.Add(area);
					
					segmentWidth = -1;
				}
			}

			if (segmentWidth < 14) {
				continue;
			}

			GridArea newArea = new GridArea(new GridPoint(grid.width - segmentWidth - 1, i), segmentWidth, 1);
			poleAreas.Add(newArea);
		}

		Transform parent = new GameObject("fences").transform;
		
		Transform prefab = (Resources.Load("Gameplay/parallax_fence") as GameObject).transform;
		for (int i = 0; i < poleAreas.Count; i++) {
			GridArea use = poleAreas[i];
			
			// Fits whole 14-unit pieces; for example width 30 gives 2 pieces and 2 leftover units,
			// and the row shifts by a random 0–2 plus 6.5.
			int onAmount = use.width / 14;
			
			float leftover = (use.width - onAmount * 14);

			Vector3 pos = GridUtils.PositionAtPoint(grid.width, grid.height, use.start, 1f);
			pos.x += Random.Range(0f, leftover) + 6.5f;
			pos.y -= 0.75f;
			pos.z = 10f;

			for (int j = 0; j < onAmount; j++) {
				Transform pole = GameObject.Instantiate(prefab);
				
				pole.position = pos + new Vector3(j * 14, 0f, 0f);
				// Each piece tilts at random within ±2.5 degrees.
				pole.eulerAngles = new Vector3(0f, 0f, Random.Range(-2.5f, 2.5f));
				
				pole.parent = parent;
			}
		}
	}

	public override void Clear ()
	{
	}
}
