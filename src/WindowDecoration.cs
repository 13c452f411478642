using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Places windows along open floor runs in front of walls, using grid occupancy plus passthrough
/// platforms treated as solid.
/// </summary>
public class WindowDecoration : Decoration {
	
	public Transform[] windowPrefabs;

	public override void CreateData(LevelManager manager) {
		if (!this.shouldCreate) {
			return;
		}
		
		Grid grid = manager.grid;
		
		//find wall positions
		
		bool[][] wallPositions = new bool[grid.width][];
		int i, j;
		for (i = 0; i < wallPositions.Length; i++) {
			wallPositions[i] = new bool[grid.height];
			for (j = 0; j < wallPositions[i].Length; j++) {
				// True for any grid cell that has something in it.
				wallPositions[i][j] = grid[new GridPoint(i, j)] != GridSpaceOrientation.None;
			}
		}
		
		PassthroughPlatform[] passthroughs = Object.FindObjectsOfType<PassthroughPlatform>();
		int k;
		for (k = 0; k < passthroughs.Length; k++) {
			GridPoint point = GridUtils.PointAtPosition(grid.width, grid.height, 
			                                            passthroughs[k].transform.position - new Vector3(passthroughs[k].width * 0.5f - 0.5f, 0, 0.0f), false);
			int x, px;
			for (x = 0; x < passthroughs[k].width; x++) {
				//note that we assume tunnels are the same width as the objects
				px = point.x + x;
				if (px >= grid.width || px < 0) {
					continue;
				}
				if (point.y >= grid.height || point.y < 0) {
					continue;
				}
				
				// Passthroughs count as solid so windows can stand on them and are kept out of
				// their row.
				wallPositions[px][point.y] = true;
			}
		}
		
		//find valid points to place windows
		
		bool[][] possiblePositions = new bool[grid.width][];
		for (i = 0; i < possiblePositions.Length; i++) {
			possiblePositions[i] = new bool[grid.height];
		}
		Wall[] walls = Object.FindObjectsOfType<Wall>();
		int l, m;
		for (l = 0; l < walls.Length; l++) {
			GridPoint point = GridUtils.PointAtPosition(grid.width, grid.height, 
			                                            walls[l].transform.position - new Vector3(walls[l].width * 0.5f - 0.5f, walls[l].height * 0.5f - 0.5f, 0.0f), false);
			for (i = 0; i < walls[l].width; i++) {
				//note that we assume tunnels are the same width as the objects
				int x = point.x + i;
				// Starts only in the lower height - 7 rows of each wall, so an 8-row window column
				// above fits inside it.
				for (j = 0; j < walls[l].height - 7; j++) {
					//subtract 7 because we require window height to exist at all times
					
					int y = point.y + j;
					if (x >= grid.width || x < 0) {
						continue;
					}
					if (y >= grid.height || y < 0) {
						continue;
					}
					//skip walls, platforms, and tunnels
					if (wallPositions[x][y]) {
						continue;
					}
					//skip if not on the floor
					if (y > 0 && !wallPositions[x][y-1]) {
						continue;
					}
					//check height availability
					bool valid = true;
					// The 8 cells upward must be in the grid and empty; the passthrough marks are
					// checked on the lower 7 only.
					for (m = 0; m < 8; m++) {
						if (y+m >= grid.height) {
							valid = false;
							break;
						}
						if (grid[new GridPoint(x, y+m)] != GridSpaceOrientation.None) {
							valid = false;
							break;
						}
						if (m < 7 && wallPositions[x][y+m]) {
							valid = false;
							break;
						}
					}
					if (!valid) {
						continue;
					}
					
					possiblePositions[x][y] = true;
				}
			}
		}
		
		//find the default maximum platform for Windows. try to place that platform into the possible positions above.
		//if there is space, start building windows into that.
		
		List<GridArea> finalPlatforms = new List<GridArea>(30);
		int length;
		GridArea test;
		for (j = 0; j < grid.height; j++) {
			// The run starts at -1, so length ends up one less than the number of open cells: a
			// run of 11 cells gives 10.
			length = -1;
			for (i = 0; i < grid.width; i++) {
				if (possiblePositions[i][j]) {
					length++;
				}
				else {
					if (length >= 10) {
						// When a run breaks at column i it began at i - length - 1, and the area
						// is length wide, which drops one cell from the run.
						test = new GridArea(new GridPoint(i - length - 1, j), length, 1);
						finalPlatforms.Add(test);
					}
					length = -1;
				}
			}
			// Runs that reach the right edge are closed here.
			if (length >= 10) {
				test = new GridArea(new GridPoint(grid.width - length - 1, j), length, 1);
				finalPlatforms.Add(test);
			}
		}
		
		Transform windowParent = new GameObject("windows").transform;
		for (i = 0; i < finalPlatforms.Count; i++) {
			GridArea currentPlatform = finalPlatforms[i];
			
			//determine positioning
			
			int numItems = currentPlatform.width / 7;
			float extras = currentPlatform.width - numItems * 7;
			Vector3 windowStart = GridUtils.PositionAtPoint(grid.width, grid.height, currentPlatform.start, 1.0f);
			windowStart.x += 3f + extras * 0.5f;
			windowStart.y += 4f;
			windowStart.z = 9.5f;
			
			for (j = 0; j < numItems; j++) {
				// Each slot has a 1 in 5 chance of staying empty.
				if (Random.Range(0, 5) != 0) {
					Transform other = Object.Instantiate(this.windowPrefabs[Random.Range(0, this.windowPrefabs.Length)]);
					other.position = windowStart + new Vector3(j * 7, 0, 0);
					other.parent = windowParent;
				}
			}
		}
	}
	
	public override void Clear() {
		
	}
}
