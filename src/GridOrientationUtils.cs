/*
 * Classifies cells of a flat grid of GridSpaceOrientation values, indexed x + y*width, and turns
 * them into collider and shadow geometry. GetSurroundingIndices builds a 25-slot neighbourhood
 * that GetSpaceOrientation reads, sending angled cells to AngledOrientation and all others to
 * NormalOrientation. A per-cell byte array of bit flags links the rest. It is filled by the
 * SetPointOccupied flood fill or by a GetEdges pass, then read by SampleBlockColliders and
 * SampleAngledColliders to build box and diagonal colliders. The GenerateShadows overloads make
 * quads by pushing an edge's two corners along the light direction.
 */
using System.Collections.Generic;
using UnityEngine;

public class GridOrientationUtils {
	/// <summary>
	/// The three constants are independent bits ORed into one byte per cell, so a cell can carry
	/// any mix; a value of 3, for example, means selected and checked.
	/// </summary>
	public const byte selectedBit = 1;
	public const byte checkedBit = 2;
	public const byte edgeBit = 4;

	/// <summary>
	/// A permutation of 0..24 in which each value appears once, so every slot of the returned array
	/// is written exactly once. The entry at window position i, counted row by row, names the
	/// output slot that receives that window cell.
	/// </summary>
	public static readonly int[] surroundingOrder = new int[]{
		9, 10, 11, 12, 13, 14,
		1, 2, 3, 15, 16,
		4, 0, 5, 17, 18,
		6, 7, 8, 19, 20,
		21, 22, 23, 24
	};

	/// <summary>
	/// Relies on enum order: every value from Upper_Left_Angled upward counts as angled, including
	/// the _Vertical and _Horizontal variants.
	/// </summary>
	public static bool CheckAngled (GridSpaceOrientation orientation) {
		return orientation >= GridSpaceOrientation.Upper_Left_Angled;
	}

	/// <summary>
	/// Filled means strictly between None and the first angled value, so None, anything below it
	/// and every angled value all return false.
	/// </summary>
	public static bool CheckFilled (GridSpaceOrientation orientation) {
		return orientation > GridSpaceOrientation.None &&
			orientation < GridSpaceOrientation.Upper_Left_Angled;
	}

	/// <summary>
	/// Walks a 5x5 window whose top-left corner is two cells left of and above index. Each in-grid
	/// cell's flat index is stored in the slot given by surroundingOrder, and off-grid cells get
	/// -1. With width 10, height 6 and index 23 (x 3, y 2), window position 0 is cell (1,0), so
	/// slot 9 gets 1; window position 12 is (3,2), so slot 0 gets 23.
	/// </summary>
	public static int[] GetSurroundingIndices (int width, int height, int index) {
		int windowSize = 5;
		int[] ret = new int[25];
		
		int y = index / width;
		int index_x = index - y * width;
		
		int s_x = index_x - 2;
		int s_y = y - 2;
		
		for (int i = 0; i < ret.Length; ++i) {
			int cur_y = i / windowSize;
			int cur_x = i - cur_y * windowSize;
			
			int access_x = s_x + cur_x;
			int access_y = s_y + cur_y;

			int order = surroundingOrder[i];
			// Checking x on its own stops a window column past the row end from wrapping into the
			// next row's flat index.
			if (access_x < 0 || access_x >= width)
				ret[order] = -1;
			else if (access_y < 0 || access_y >= height)
				ret[order] = -1;
			else
				ret[order] = access_x + access_y * width;
		}

		return ret;
	}
	
	/// <summary>
	/// Takes the slots from GetSurroundingIndices and classifies the cell in slot 12. Missing or
	/// empty cells give None, and angled cells are re-derived by AngledOrientation. Otherwise the
	/// NormalOrientation result is swapped for its _Special variant when the neighbour tested for
	/// that case, slot 2 or slot 22, is None.
	/// </summary>
	public static GridSpaceOrientation GetSpaceOrientation (int[] indices, GridSpaceOrientation[] grid, bool explicitValue = false) {
		if (indices[12] < 0)
			return GridSpaceOrientation.None;
		if (grid[indices[12]] <= GridSpaceOrientation.None)
			return GridSpaceOrientation.None;
		if (CheckAngled (grid[indices[12]]))
			return AngledOrientation (indices, grid, explicitValue);

		GridSpaceOrientation normVal = NormalOrientation (indices, grid);
		// OrientationAtIndex returns Bottom_Left for slot -1, so a neighbour outside the grid
		// counts as linked here and never triggers a _Special result.
		bool linkBRrel = OrientationAtIndex(indices[22], grid) != GridSpaceOrientation.None;
		bool linkTLrel = OrientationAtIndex(indices[2], grid) != GridSpaceOrientation.None;

		switch (normVal) {
		case GridSpaceOrientation.Top_Left:
			if (!linkTLrel)
				return GridSpaceOrientation.Top_Left_Special;
			break;
		case GridSpaceOrientation.Top_Right:
			if (!linkTLrel)
				return GridSpaceOrientation.Top_Right_Special;
			break;
		case GridSpaceOrientation.Bottom_Left:
			if (!linkBRrel)
				return GridSpaceOrientation.Bottom_Left_Special;
			break;
		case GridSpaceOrientation.Bottom_Right:
			if (!linkBRrel)
				return GridSpaceOrientation.Bottom_Right_Special;
			break;
		case GridSpaceOrientation.Top_Surrounded:
			if (!linkTLrel)
				return GridSpaceOrientation.Top_Surrounded_Special;
			break;
		case GridSpaceOrientation.Bottom_Surrounded:
			if (!linkBRrel)
				return GridSpaceOrientation.Bottom_Surrounded_Special;
			break;
		case GridSpaceOrientation.Left_Surrounded:
			if (!linkBRrel)
				return GridSpaceOrientation.Left_Surrounded_Special;
			break;
		case GridSpaceOrientation.Right_Surrounded:
			if (!linkBRrel)
				return GridSpaceOrientation.Right_Surrounded_Special;
			break;
		}

		return normVal;
	}
	
	/// <summary>
	/// Flood fills from index and returns a fresh flag array. Visited cells carry checkedBit, and
	/// cells that matched val and carried the fill carry selectedBit.
	/// </summary>
	public static byte[] GetConnectedPoints (int index, int width, int height, GridSpaceOrientation[] grid,
	                                        bool val) {
		byte[] open = new byte[grid.Length];
		GridPoint p = GridUtils.IndexToPoint(width, height, index);
		
		SetPointOccupied (p.x, p.y, open, grid, width, val);
		return open;
	}

	/// <summary>
	/// Flood fills through empty or angled cells from every start point into one shared array. A
	/// cell reached by an earlier start is already checked and is not walked again. Each cell left
	/// unselected then gets edgeBit if one of its four neighbours is selected and not angled.
	/// </summary>
	public static byte[] GetEdges (int width, int height, GridSpaceOrientation[] grid, List<GridPoint> startIndices) {
		byte[] edges = new byte[grid.Length];
		for (int i = 0; i < startIndices.Count; ++i) {
			SetPointOccupied (startIndices[i].x, startIndices[i].y, edges, grid, width, true);
		}

		for (int i = 0; i < edges.Length; ++i) {
			if ((edges[i] & selectedBit) == selectedBit)
				continue;
			
			GridPoint gp = GridUtils.IndexToPoint (width, height, i);
			// check the four adjacent squares
			int temp = GridUtils.PointToIndex(width, height, new GridPoint(gp.x, gp.y + 1));
			// PointToIndex results below zero are treated as outside the grid here and skipped.
			if (temp >= 0 && (edges[temp] & selectedBit) == selectedBit && !CheckAngled (grid[temp])) {
				edges[i] |= edgeBit;
				continue;
			}
			temp = GridUtils.PointToIndex(width, height, new GridPoint(gp.x, gp.y - 1));
			if (temp >= 0 && (edges[temp] & selectedBit) == selectedBit && !CheckAngled (grid[temp])) {
				edges[i] |= edgeBit;
				continue;
			}
			temp = GridUtils.PointToIndex(width, height, new GridPoint(gp.x - 1, gp.y));
			if (temp >= 0 && (edges[temp] & selectedBit) == selectedBit && !CheckAngled (grid[temp])) {
				edges[i] |= edgeBit;
				continue;
			}
			temp = GridUtils.PointToIndex(width, height, new GridPoint(gp.x + 1, gp.y));
			if (temp >= 0 && (edges[temp] & selectedBit) == selectedBit && !CheckAngled (grid[temp])) {
				edges[i] |= edgeBit;
			}
		}
		
		return edges;
	}
	
	/// <summary>
	/// Marks every cell checked. Cells that are not filled, including angled ones, become selected.
	/// A filled cell becomes an edge when any in-grid four-neighbour is exactly None, so angled
	/// neighbours and the grid border never make an edge.
	/// </summary>
	public static byte[] GetEdges (int width, int height, GridSpaceOrientation[] grid) {
		byte[] edges = new byte[grid.Length];
		
		for (int x = 0; x < width; ++x) {
			for (int y = 0; y < height; ++y) {
				int temp = GridUtils.PointToIndex(width, height, new GridPoint(x, y));
				edges[temp] |= checkedBit;
				if (!CheckFilled (grid[temp])) {
					edges[temp] |= selectedBit;
					continue;
				}
				int t2 = GridUtils.PointToIndex(width, height, new GridPoint(x, y + 1));
				if (t2 >= 0 && grid[t2] == GridSpaceOrientation.None) { edges[temp] |= edgeBit; continue; }
				t2 = GridUtils.PointToIndex(width, height, new GridPoint(x, y - 1));
				if (t2 >= 0 && grid[t2] == GridSpaceOrientation.None) { edges[temp] |= edgeBit; continue; }
				t2 = GridUtils.PointToIndex(width, height, new GridPoint(x-1, y));
				if (t2 >= 0 && grid[t2] == GridSpaceOrientation.None) { edges[temp] |= edgeBit; continue; }
				t2 = GridUtils.PointToIndex(width, height, new GridPoint(x+1, y));
				if (t2 >= 0 && grid[t2] == GridSpaceOrientation.None) { edges[temp] |= edgeBit;	}
			}
		}
		
		return edges;
	}
	
	/// <returns>scale param is the value TIMES gridScale so do not multiply again!</returns>
	public static List<BlockColliderData> SampleBlockColliders (int width, int height, byte[] gridEdges, bool createBorders = true, float scale = 1f) {
		List<BlockColliderData> colliders = new List<BlockColliderData>();
		// Depth is a fixed extent on z and, unlike x and y, is never multiplied by scale.
		float depth = 30f;
		
		int startLocation = -1;
		int endLocation = -1;
		
		int break_pt = width;
		for (int i = 0; i < gridEdges.Length; ++i) {
			// The row boundary is checked before cell i is looked at, so an open run is closed at
			// the end of its own row and never continues into the next one.
			if (i == break_pt) {
				break_pt += width;
				if (startLocation != -1) {
					colliders.Add(SampleBlockColliderData(startLocation, endLocation, width, height, depth, scale));
					startLocation = -1;
					endLocation = -1;
				}
			}
			
			if (startLocation == -1) {
				if ((gridEdges[i] & edgeBit) == edgeBit) {
					startLocation = i;
					endLocation = i;
				}
			}
			else {
				if ((gridEdges[i] & selectedBit) == selectedBit) {
					// The run ends at i-1, not at the last edge cell. In a row reading edge, edge,
					// filled, selected, the box covers cells 0 to 2 and is 3 cells wide.
					colliders.Add(SampleBlockColliderData(startLocation, i-1, width, height, depth, scale));
					startLocation = -1;
					endLocation = -1;
				}
				if ((gridEdges[i] & edgeBit) == edgeBit)
					endLocation = i;
			}
		}
		// Flushes a run still open when the last row ends, since no later row boundary exists to
		// close it.
		if (startLocation != -1)
			colliders.Add(SampleBlockColliderData(startLocation, endLocation, width, height, depth, scale));
		
		for (int i = 0; i < colliders.Count; ++i) {
			// j only advances when no merge happens, because RemoveAt moves the next collider into
			// slot j and it must be tested against collider i as well.
			for (int j = i + 1; j < colliders.Count;) {
				if (colliders[i].Merge(colliders[j]))
					colliders.RemoveAt(j);
				else
					++j;
			}
		}
		
		// The borders sit one unit outside the grid on each side. Top and bottom are width + 2
		// long to cover the corners. For example, width 10 and height 6 put the top wall at y =
		// 3.5 with size 12 x 1. Like the blocks, all but the depth are multiplied by scale.
		if (createBorders) {
			BlockColliderData top = new BlockColliderData();
			top.position = new Vector3(0f, height * 0.5f + 0.5f, 0f) * scale;
			top.scale = new Vector3((width + 2) * scale, scale, depth);
			BlockColliderData bottom = new BlockColliderData();
			bottom.position = new Vector3(0f, -(height * 0.5f + 0.5f), 0f) * scale;
			bottom.scale = new Vector3((width + 2) * scale, scale, depth);
			BlockColliderData left = new BlockColliderData();
			left.position = new Vector3(-(width * 0.5f + 0.5f), 0f, 0f) * scale;
			left.scale = new Vector3(scale, height * scale, depth);
			BlockColliderData right = new BlockColliderData();
			right.position = new Vector3(width * 0.5f + 0.5f, 0f, 0f) * scale;
			right.scale = new Vector3(scale, height * scale, depth);
			colliders.Add(top);
			colliders.Add(bottom);
			colliders.Add(left);
			colliders.Add(right);
		}
		
		return colliders;
	}

	/// <summary>
	/// Builds one diagonal collider per run of equal angled cells. Only cells the edge pass marked
	/// checked are used. angledGrid records cells already taken by a run, so a run is sampled once,
	/// from its lowest-index cell, since the walk only moves forward.
	/// </summary>
	public static List<AngledColliderData> SampleAngledColliders (int width, int height, byte[] gridEdges, GridSpaceOrientation[] grid, float scale = 1f) {
		List<AngledColliderData> colliders = new List<AngledColliderData> ();
		float depth = 30f;
		bool[] angledGrid = new bool[grid.Length];
		
		for (int i = 0; i < angledGrid.Length; ++i) {
			if (angledGrid[i])
				continue;
			
			AngledColliderData temp;
			if (!CheckAngled (grid[i]) || (gridEdges[i] & checkedBit) != checkedBit || !SampleAngledColliderData (width, height, i, angledGrid, grid, depth, scale, out temp)) {
				continue;
			}
			colliders.Add (temp);
		}
		
		return colliders;
	}
	
	/// <summary>
	/// Builds one shadow quad per block for the first count entries of blocks, so count must not
	/// exceed blocks.Count. The light angle, in degrees, picks which two opposite corners of each
	/// block form the edge that casts the shadow.
	/// </summary>
	public static ShadowData[] GenerateShadows (Grid grid, List<BlockColliderData> blocks, int count, float lightingAngle, float distance) {
		int angleInt;
		// Angles of 270 or more, 360 included, fall into quadrant 3; negative angles fall into
		// quadrant 0.
		if (lightingAngle < 90f)
			angleInt = 0;
		else if (lightingAngle < 180f)
			angleInt = 1;
		else if (lightingAngle < 270f)
			angleInt = 2;
		else
			angleInt = 3;
		
		// Angle 0 points along +y and 90 along +x, because sine feeds x and cosine feeds y.
		Vector3 direction = new Vector3(Mathf.Sin(lightingAngle * Mathf.PI / 180f), Mathf.Cos(lightingAngle * Mathf.PI / 180f), 0f);
		ShadowData[] shadows = new ShadowData[count];
		// Maps a block's height in the grid onto z in the range 0 to 4. With height 20, startY is
		// -10 and iScale is 0.2, so a block at y 0 gets z 2 and one at the top edge gets z 4.
		float iScale = 4f / grid.height;
		float startY = -grid.height * 0.5f;
		
		for (int i = 0; i < count; ++i) {
			Vector3 vec1, vec2;
			switch (angleInt) {
			case 0:
				vec1 = blocks[i].bottomRight;
				vec2 = blocks[i].topLeft;
				break;
			case 1:
				vec1 = blocks[i].bottomLeft;
				vec2 = blocks[i].topRight;
				break;
			case 2:
				vec1 = blocks[i].topLeft;
				vec2 = blocks[i].bottomRight;
				break;
			default:
				vec1 = blocks[i].topRight;
				vec2 = blocks[i].bottomLeft;
				break;
			}
			
			float col = (blocks[i].position.y - startY) * iScale;
			vec1.z = col; vec2.z = col;
			
			ShadowData temp = new ShadowData();
			temp.topLeft = vec1;
			temp.topRight = vec2;
			// The far side of the quad is the casting edge moved distance units along the light
			// direction.
			temp.bottomLeft = vec1 + direction * distance;
			temp.bottomRight = vec2 + direction * distance;
			shadows[i] = temp;
		}
		
		return shadows;
	}
	
	/// <summary>
	/// Like the block version, but each collider's own z rotation is added to the light angle
	/// before the corners are chosen. The corners come from its local center and size and are then
	/// moved to world space. The shadow direction itself still uses the unrotated lightingAngle,
	/// and z is flattened to 0.
	/// </summary>
	public static ShadowData[] GenerateShadows (Grid grid, List<BoxCollider> blocks, int count, float lightingAngle, float distance) {
		Vector3 direction = new Vector3(Mathf.Sin(lightingAngle * Mathf.PI / 180f), Mathf.Cos(lightingAngle * Mathf.PI / 180f), 0f);
		ShadowData[] shadows = new ShadowData[count];
		
		for (int i = 0; i < count; ++i) {
			Transform t = blocks[i].transform;
			float angle = lightingAngle + t.eulerAngles.z;
			// Wraps the sum only once, so it must stay within -360 to 720. An exact 360 is left as
			// is and lands in quadrant 3.
			if (angle > 360f)
				angle -= 360f;
			if (angle < 0f)
				angle += 360f;
			
			int angleInt;
			if (angle < 90f)
				angleInt = 0;
			else if (angle < 180f)
				angleInt = 1;
			else if (angle < 270f)
				angleInt = 2;
			else
				angleInt = 3;
			
			Vector3 vec1, vec2;
			var bounds = new Bounds(blocks[i].center, blocks[i].size);
			switch (angleInt) {
			case 0:
				vec1 = new Vector3(bounds.max.x, bounds.min.y, 0f);
				vec2 = new Vector3(bounds.min.x, bounds.max.y, 0f);
				break;
			case 1:
				vec1 = new Vector3(bounds.min.x, bounds.min.y, 0f);
				vec2 = new Vector3(bounds.max.x, bounds.max.y, 0f);
				break;
			case 2:
				vec1 = new Vector3(bounds.min.x, bounds.max.y, 0f);
				vec2 = new Vector3(bounds.max.x, bounds.min.y, 0f);
				break;
			default:
				vec1 = new Vector3(bounds.max.x, bounds.max.y, 0f);
				vec2 = new Vector3(bounds.min.x, bounds.min.y, 0f);
				break;
			}
			vec1 = t.TransformPoint(vec1);
			vec2 = t.TransformPoint(vec2);
			
			float col = 0f;
			vec1.z = col; vec2.z = col;
			
			ShadowData temp = new ShadowData();
			temp.topLeft = vec1;
			temp.topRight = vec2;
			temp.bottomLeft = vec1 + direction * distance;
			temp.bottomRight = vec2 + direction * distance;
			shadows[i] = temp;
		}
		
		return shadows;
	}
	
	/// <summary>
	/// Traces the silhouette of the grid itself rather than its colliders. It collects vertical and
	/// horizontal runs of filled cells whose neighbour on the lit side is None. It then collects
	/// diagonal runs of the angled type chosen by the light direction, and finally extends every
	/// edge into a quad. ShadowData must be a class, because its fields are assigned through the
	/// list indexer at the end.
	/// </summary>
	public static List<ShadowData> GenerateShadows (Grid grid, float lightingAngle, float distance) {
		int angleInt;
		if (lightingAngle < 90f)
			angleInt = 0;
		else if (lightingAngle < 180f)
			angleInt = 1;
		else if (lightingAngle < 270f)
			angleInt = 2;
		else
			angleInt = 3;
		
		Vector3 direction = new Vector3(Mathf.Sin(lightingAngle * Mathf.PI / 180f), Mathf.Cos(lightingAngle * Mathf.PI / 180f), 0f);
		List<ShadowData> shadows = new List<ShadowData>(100);
		int prx, t;
		
		// prx is the x step to the neighbour checked by the column pass, and t the y step for the
		// row pass. Quadrant 1, for example, checks the cell to the right and the one below.
		switch (angleInt) {
		case 0:
			prx = 1;
			t = 1;
			break;
		case 1:
			prx = 1;
			t = -1;
			break;
		case 2:
			prx = -1;
			t = -1;
			break;
		default:
			prx = -1;
			t = 1;
			break;
		}
		// x runs only over columns whose x + prx neighbour is inside the grid. With prx 1 the last
		// column is skipped; with prx -1 the first one is.
		for (int x = Mathf.Max(-prx, 0), maxX = Mathf.Min(grid.width, grid.width - prx); x < maxX; ++x) {
			int curSegment = -1;
			// Running y up to height adds one extra step that is never a match, so a run touching
			// the top row is still closed and emitted.
			for (int y = 0; y <= grid.height; ++y) {
				bool test = y != grid.height;
				if (test) {
					test &= CheckFilled (grid[new GridPoint(x, y)]);
					test &= grid[new GridPoint(x + prx, y)] == GridSpaceOrientation.None;
				}
				// The do-while(false) is a block that break can leave: a match extends the run,
				// and a non-match with no open run does nothing.
				do {
					if (test) {
						// curSegment is the run length minus one, so the run's first cell is at y
						// - (curSegment + 1). A run over y = 2, 3, 4 closes at y 5 with curSegment
						// 2, and its first cell is at y 2.
						++curSegment;
						break;
					}
					if (curSegment < 0)
						break;
					
					// The two ends sit half a cell toward the checked neighbour, on the shared
					// side, and half a cell beyond the run's last and first cells.
					Vector3 lefTop = GridUtils.PositionAtPoint (grid.width, grid.height,
					                                            new GridPoint(x, y - 1), 1f) + new Vector3(prx * 0.5f, 0.5f, 0f);
					Vector3 rigBot = GridUtils.PositionAtPoint (grid.width, grid.height, 
					                                            new GridPoint(x, y - (curSegment + 1)), 1f) + new Vector3(prx * 0.5f, -0.5f, 0f);
					ShadowData tempS = new ShadowData ();
					// The two end points are swapped depending on the quadrant, so the corner
					// stored as topLeft differs from case to case.
					if(angleInt < 2) {
						tempS.topLeft = rigBot;
						tempS.topRight = lefTop;
					}
					else {
						tempS.topLeft = lefTop;
						tempS.topRight = rigBot;
					}
					shadows.Add(tempS);
					curSegment = -1;
				} while(false);
			}
		}
		
		// Same scheme as the column pass, on rows, with the neighbour at y + t and the edge on
		// that side of the cells.
		for (int y = Mathf.Max(-t, 0), maxY = Mathf.Min(grid.height, grid.height - t); y < maxY; ++y) {
			int curSegment = -1;
			for (int x = 0; x <= grid.width; ++x) {
				bool test = x != grid.width;
				if (test) {
					test &= CheckFilled (grid[new GridPoint(x, y)]);
					test &= grid[new GridPoint(x, y + t)] == GridSpaceOrientation.None;
				}
				do {
					if (test) {
						++curSegment;
						break;
					}
					if (curSegment < 0)
						break;
					
					Vector3 lefTop = GridUtils.PositionAtPoint (grid.width, grid.height,
					                                            new GridPoint(x - 1, y), 1f) + new Vector3(0.5f, t * 0.5f, 0f);
					Vector3 rigBot = GridUtils.PositionAtPoint (grid.width, grid.height, 
					                                            new GridPoint(x - (curSegment + 1), y), 1f) + new Vector3(-0.5f, t * 0.5f, 0f);
					ShadowData tempS = new ShadowData ();
					if(angleInt == 0 || angleInt == 3) {
						tempS.topLeft = lefTop;
						tempS.topRight = rigBot;
					}
					else {
						tempS.topLeft = rigBot;
						tempS.topRight = lefTop;
					}
					shadows.Add(tempS);
					curSegment = -1;
				} while(false);
			}
		}
		
		// The diagonal passes use the light angle turned back by 45 degrees and wrapped into 0 to
		// 360.
		float actualAngle = lightingAngle - 45f;
		if (actualAngle < 0f)
			actualAngle += 360f;
		
		// construct a diagonal boundary
		int lastRow = grid.height - 1;
		GridSpaceOrientation boundaryType;
		if (actualAngle < 180f)
			boundaryType = GridSpaceOrientation.Bottom_Right_Angled;
		else
			boundaryType = GridSpaceOrientation.Upper_Left_Angled;
		
		// Each curBoundary picks the diagonal where x - y equals curBoundary, stepping +1 in both.
		// With width 4 and lastRow 2, curBoundary -2 gives startT 2, startX 0 and endX 1, so only
		// cell (0,2) is visited.
		for (int curBoundary = -lastRow; curBoundary < grid.width; ++curBoundary) {
			// bound the x's and y's to inside the "range"
			int startT = Mathf.Max (-curBoundary, 0);
			int startX = Mathf.Max (curBoundary, 0);
			// endX is one past the last in-range x and works as the closing sentinel, like height
			// in the column pass.
			int endX = Mathf.Min (curBoundary + lastRow + 1, grid.width);
			int curSegment = -1;
			for (int tempX = startX; tempX <= endX; ++tempX, ++startT) {
				bool test = tempX != endX;
				if (test) {
					test &= grid[new GridPoint(tempX, startT)] == boundaryType;
				}
				do {
					if (test) {
						++curSegment;
						break;
					}
					if (curSegment < 0)
						break;
					
					Vector3 lefTop = GridUtils.PositionAtPoint (grid.width, grid.height,
					                                            new GridPoint(tempX - 1, startT - 1), 1f) + new Vector3(0.5f, 0.5f, 0f);
					Vector3 rigBot = GridUtils.PositionAtPoint (grid.width, grid.height, 
					                                            new GridPoint(tempX - (curSegment + 1), startT - (curSegment + 1)), 1f) + new Vector3(-0.5f, -0.5f, 0f);
					ShadowData tempS = new ShadowData ();
					if(boundaryType == GridSpaceOrientation.Bottom_Right_Angled) {
						tempS.topLeft = rigBot;
						tempS.topRight = lefTop;
					}
					else {
						tempS.topLeft = lefTop;
						tempS.topRight = rigBot;
					}
					shadows.Add(tempS);
					curSegment = -1;
				} while(false);
			}
		}
		
		// each line is a 45 degree line
		if (actualAngle < 90f || actualAngle > 270f)
			boundaryType = GridSpaceOrientation.Upper_Right_Angled;
		else
			boundaryType = GridSpaceOrientation.Bottom_Left_Angled;
		
		// Each curBoundary picks the diagonal where x + y equals curBoundary, walked with x
		// falling and y rising. With width 4 and lastRow 2, curBoundary 5 gives startT 2, startX 3
		// and endX 2, so only cell (3,2) is visited.
		for (int curBoundary = grid.width + (lastRow - 1); curBoundary >= 0; --curBoundary) {
			// l-- r++
			// bind x and y to stay in bounds for the grid
			int startT = Mathf.Max (curBoundary - (grid.width - 1), 0);
			int startX = Mathf.Min (curBoundary, grid.width - 1);
			int endX = Mathf.Max (curBoundary - lastRow - 1, -1);
			int curSegment = -1;
			for (int tempX = startX; tempX >= endX; --tempX, ++startT) {
				bool test = tempX != endX;
				if (test) {
					test &= grid[new GridPoint(tempX, startT)] == boundaryType;
				}
				do {
					if (test) {
						++curSegment;
						break;
					}
					if (curSegment < 0)
						break;
					
					Vector3 lefTop = GridUtils.PositionAtPoint (grid.width, grid.height,
					                                            new GridPoint(tempX + 1, startT - 1), 1f) + new Vector3(-0.5f, 0.5f, 0f);
					Vector3 rigBot = GridUtils.PositionAtPoint (grid.width, grid.height, 
					                                            new GridPoint(tempX + (curSegment + 1), startT - (curSegment + 1)), 1f) + new Vector3(0.5f, -0.5f, 0f);
					ShadowData tempS = new ShadowData ();
					if(boundaryType == GridSpaceOrientation.Upper_Right_Angled) {
						tempS.topLeft = rigBot;
						tempS.topRight = lefTop;
					}
					else {
						tempS.topLeft = lefTop;
						tempS.topRight = rigBot;
					}
					shadows.Add(tempS);
					curSegment = -1;
				} while(false);
			}
		}
		
		// change bottomLeft and bottomRight to points away from light
		for (int i = 0; i < shadows.Count; ++i) {
			shadows[i].bottomLeft = shadows[i].topLeft + direction * distance;
			shadows[i].bottomRight = shadows[i].topRight + direction * distance;
		}
		
		return shadows;
	}
	
	/// <summary>
	/// Box for the cells start to end of one row. Its centre is the midpoint of the two end cells'
	/// positions, scaled, and its width is the cell count. For start 4 and end 7 it is 4 cells wide
	/// and 1 high.
	/// </summary>
	protected static BlockColliderData SampleBlockColliderData (int start, int end, int width, int height, float depth, float scale) {
		Vector3 vec = Vector3.Lerp (GridUtils.PositionAtIndex (width, height, start, 1f), GridUtils.PositionAtIndex (width, height, end, 1f), 0.5f);
		vec *= scale;
		
		float y = 1f;
		float x = end - start + 1;
		
		BlockColliderData temp = new BlockColliderData();
		temp.position = vec;
		temp.scale = new Vector3(x * scale, y * scale, depth);
		return temp;
	}
	
	/// <summary>
	/// Walks from index along a diagonal while cells keep the same orientation. The step is width -
	/// 1 for the Upper_Right and Bottom_Left types and width + 1 for the other two. For width 10
	/// and Upper_Left_Angled cells at 12, 23 and 34 it counts 3, centres between 12 and 34, and
	/// makes a 3x3 box.
	/// </summary>
	protected static bool SampleAngledColliderData (int width, int height, int index, bool[] angledGrid, GridSpaceOrientation[] grid,
	                                                float depth, float gridScale, out AngledColliderData d) {
		d = new AngledColliderData ();

		int diff = 0;
		switch (grid[index]) {
		case GridSpaceOrientation.Upper_Right_Angled:
		case GridSpaceOrientation.Bottom_Left_Angled:
			diff = width - 1;
			break;
		case GridSpaceOrientation.Upper_Left_Angled:
		case GridSpaceOrientation.Bottom_Right_Angled:
			diff = width + 1;
			break;
		default:
			break;
		}
		// Only the four plain angled values have a step, so _Vertical and _Horizontal variants
		// return false and get no collider.
		if (diff == 0)
			return false;

		int curIndex = index;
		bool test = true;
		float c = 0f;
		Vector3 start = GridUtils.PositionAtIndex (width, height, curIndex, 1f);
		Vector3 end = start;
		while (test) {
			// The walk also stops when the index leaves the array, so a diagonal running off the
			// last row ends there. Every visited cell is marked in angledGrid so the caller skips
			// it later.
			if (curIndex >= grid.Length || curIndex < 0)
				break;
			test = grid[curIndex] == grid[index];
			if (test) {
				++c;
				angledGrid[curIndex] = true;
				end = GridUtils.PositionAtIndex (width, height, curIndex, 1f);
				curIndex += diff;
			}
		}

		d.position = Vector3.Lerp (start, end, 0.5f) * gridScale;
		d.scale = new Vector3 (c * gridScale, c * gridScale, depth);
		d.direction = grid[index];
		return true;
	}
	
	/// <summary>
	/// Out-of-grid slots read as Bottom_Left. Without explicitValue the diagonal type is decided
	/// only by which of slots 13, 7, 11 and 17 are filled. Exactly one adjacent pair must be filled
	/// and the other two empty; for example, 13 and 7 filled with 11 and 17 empty gives
	/// Upper_Left_Angled, and any other pattern gives None.
	/// </summary>
	protected static GridSpaceOrientation AngledOrientation (int[] indices, GridSpaceOrientation[] grid, bool explicitValue) {
		bool linkBRind, linkBLind, linkTRind, linkTLind;
		if (!explicitValue) {
			GridSpaceOrientation BRind = OrientationAtIndex(indices[17], grid, GridSpaceOrientation.Bottom_Left);
			GridSpaceOrientation BLind = OrientationAtIndex(indices[11], grid, GridSpaceOrientation.Bottom_Left);
			GridSpaceOrientation TRind = OrientationAtIndex(indices[13], grid, GridSpaceOrientation.Bottom_Left);
			GridSpaceOrientation TLind = OrientationAtIndex(indices[7], grid, GridSpaceOrientation.Bottom_Left);
			linkBRind = CheckFilled (BRind); linkBLind = CheckFilled (BLind); linkTRind = CheckFilled (TRind); linkTLind = CheckFilled (TLind);

			if (linkTRind) {
				if (linkTLind && !linkBLind && !linkBRind)
					return GridSpaceOrientation.Upper_Left_Angled;
			}
			if (linkBLind) {
				if (linkTLind && !linkTRind && !linkBRind)
					return GridSpaceOrientation.Upper_Right_Angled;
			}
			if (linkTRind) {
				if (linkBRind && !linkBLind && !linkTLind)
					return GridSpaceOrientation.Bottom_Left_Angled;
			}
			if (linkBLind) {
				if (linkBRind && !linkTRind && !linkTLind)
					return GridSpaceOrientation.Bottom_Right_Angled;
			}
			
			return GridSpaceOrientation.None;
		}

		// With explicitValue the current cell's family is kept and only the suffix is chosen. The
		// slots here test non-None rather than filled, so an angled neighbour also counts.
		linkBRind = OrientationAtIndex(indices[17], grid, GridSpaceOrientation.Bottom_Left) != GridSpaceOrientation.None;
		linkBLind = OrientationAtIndex(indices[11], grid, GridSpaceOrientation.Bottom_Left) != GridSpaceOrientation.None;
		linkTRind = OrientationAtIndex(indices[13], grid, GridSpaceOrientation.Bottom_Left) != GridSpaceOrientation.None;
		linkTLind = OrientationAtIndex(indices[7], grid, GridSpaceOrientation.Bottom_Left) != GridSpaceOrientation.None;
		
		GridSpaceOrientation gso = OrientationAtIndex(indices[12], grid, GridSpaceOrientation.Bottom_Left);
		switch (gso) {
		case GridSpaceOrientation.Upper_Left_Angled:
		case GridSpaceOrientation.Upper_Left_Angled_Vertical:
		case GridSpaceOrientation.Upper_Left_Angled_Horizontal:
			// For each family two slots decide the suffix: both linked give the plain value, only
			// the first gives _Horizontal, only the second gives _Vertical, and neither gives
			// None.
			if (linkTRind) {
				if (linkTLind)
					return GridSpaceOrientation.Upper_Left_Angled;
				else
					return GridSpaceOrientation.Upper_Left_Angled_Horizontal;
			}
			else if (linkTLind)
				return GridSpaceOrientation.Upper_Left_Angled_Vertical;
			break;
		case GridSpaceOrientation.Upper_Right_Angled:
		case GridSpaceOrientation.Upper_Right_Angled_Vertical:
		case GridSpaceOrientation.Upper_Right_Angled_Horizontal:
			if (linkBLind) {
				if (linkTLind)
					return GridSpaceOrientation.Upper_Right_Angled;
				else
					return GridSpaceOrientation.Upper_Right_Angled_Horizontal;
			}
			else if (linkTLind)
				return GridSpaceOrientation.Upper_Right_Angled_Vertical;
			break;
		case GridSpaceOrientation.Bottom_Left_Angled:
		case GridSpaceOrientation.Bottom_Left_Angled_Vertical:
		case GridSpaceOrientation.Bottom_Left_Angled_Horizontal:
			if (linkTRind) {
				if (linkBRind)
					return GridSpaceOrientation.Bottom_Left_Angled;
				else
					return GridSpaceOrientation.Bottom_Left_Angled_Horizontal;
			}
			else if (linkBRind)
				return GridSpaceOrientation.Bottom_Left_Angled_Vertical;
			break;
		case GridSpaceOrientation.Bottom_Right_Angled:
		case GridSpaceOrientation.Bottom_Right_Angled_Vertical:
		case GridSpaceOrientation.Bottom_Right_Angled_Horizontal:
			if (linkBLind) {
				if (linkBRind)
					return GridSpaceOrientation.Bottom_Right_Angled;
				else
					return GridSpaceOrientation.Bottom_Right_Angled_Horizontal;
			}
			else if (linkBRind)
				return GridSpaceOrientation.Bottom_Right_Angled_Vertical;
			break;
		}
		
		return GridSpaceOrientation.None;
	}
	
	/// <summary>
	/// Slots 13, 7, 11 and 17 are the four side links and 16, 18, 6 and 8 the four diagonal links.
	/// Any non-None cell, or a slot outside the grid, counts as linked. The tests run from most to
	/// fewest links, so their order decides the result.
	/// </summary>
	protected static GridSpaceOrientation NormalOrientation (int[] indices, GridSpaceOrientation[] grid) {
		bool linkLeft   = OrientationAtIndex(indices[13], grid, GridSpaceOrientation.Bottom_Left) != GridSpaceOrientation.None;
		bool linkTop    = OrientationAtIndex(indices[ 7], grid, GridSpaceOrientation.Bottom_Left) != GridSpaceOrientation.None;
		bool linkRight  = OrientationAtIndex(indices[11], grid, GridSpaceOrientation.Bottom_Left) != GridSpaceOrientation.None;
		bool linkBottom = OrientationAtIndex(indices[17], grid, GridSpaceOrientation.Bottom_Left) != GridSpaceOrientation.None;
		
		bool linkDL = OrientationAtIndex(indices[16], grid, GridSpaceOrientation.Bottom_Left) != GridSpaceOrientation.None;
		bool linkDR = OrientationAtIndex(indices[18], grid, GridSpaceOrientation.Bottom_Left) != GridSpaceOrientation.None;
		bool linkUL = OrientationAtIndex(indices[ 6], grid, GridSpaceOrientation.Bottom_Left) != GridSpaceOrientation.None;
		bool linkUR = OrientationAtIndex(indices[ 8], grid, GridSpaceOrientation.Bottom_Left) != GridSpaceOrientation.None;
		
		// T hubs are only chosen when no diagonal slot is linked. Three side links with any
		// diagonal link fall through to the _Surrounded results further down.
		if (!linkDL && !linkDR && !linkUL && !linkUR) {
			if (linkRight) {
				if (linkLeft) {
					if (linkBottom && !linkTop)
						return GridSpaceOrientation.Upward_T_Hub;
				}
			}
			if (linkRight) {
				if (linkLeft && !linkBottom) {
					if (linkTop)
						return GridSpaceOrientation.Downward_T_Hub;
				}
			}
			if (linkRight && !linkLeft) {
				if (linkBottom) {
					if (linkTop)
						return GridSpaceOrientation.Leftward_T_Hub;
				}
			}
			if (!linkRight) {
				if (linkLeft) {
					if (linkBottom) {
						if (linkTop)
							return GridSpaceOrientation.Rightward_T_Hub;
					}
				}
			}
		}
		// With all four sides linked, a cell with every diagonal also linked matches none of the
		// inner-corner patterns and becomes Centre_Surrounded.
		if (linkLeft && linkTop && linkRight && linkBottom) {
			if (!linkDL && !linkDR && !linkUL && !linkUR)
				return GridSpaceOrientation.Cross_Hub;
			if (linkDL && linkDR && linkUL && !linkUR)
				return GridSpaceOrientation.Bottom_Right_Inner_Corner;
			if (!linkDL && linkDR && linkUL && linkUR)
				return GridSpaceOrientation.Top_Left_Inner_Corner;
			if (linkDL && !linkDR && linkUL && linkUR)
				return GridSpaceOrientation.Top_Right_Inner_Corner;
			if (linkDL && linkDR && !linkUL && linkUR)
				return GridSpaceOrientation.Bottom_Left_Inner_Corner;
			else
				return GridSpaceOrientation.Centre_Surrounded;
		}

		if (!linkLeft && !linkTop && !linkRight && !linkBottom) {
			if (linkDL && !linkDR && !linkUL && linkUR)
				return GridSpaceOrientation.Right_Diagonal;
			else if (!linkDL && linkDR && linkUL && !linkUR)
				return GridSpaceOrientation.Left_Diagonal;
			else
				return GridSpaceOrientation.Centre_Alone;
		}

		// Filled-diagonal shapes are tested before the three-side and two-side rules below, which
		// would otherwise claim the same link patterns.
		if (!linkBottom && !linkRight && !linkDL) {
			if (linkLeft && linkTop && linkDR && linkUL)
				return GridSpaceOrientation.Upper_Left_Filled_Diagonal;
		}

		if (!linkBottom && !linkLeft && !linkDR) {
			if (linkRight && linkTop && linkDL && linkUR)
				return GridSpaceOrientation.Upper_Right_Filled_Diagonal;

		}

		if (!linkTop && linkLeft && linkUR && !linkRight && !linkUL && linkDL && linkBottom)
			return GridSpaceOrientation.Lower_Left_Filled_Diagonal;

		if (!linkTop && !linkLeft && !linkUR && linkRight && linkUL && linkDR && linkBottom)
			return GridSpaceOrientation.Lower_Right_Filled_Diagonal;
		// Three-side checks come before two-side ones. For example, the slot 11, 13 and 17 links
		// return Bottom_Surrounded before the two-side rules are reached.
		if (linkRight && linkLeft && linkBottom)
			return GridSpaceOrientation.Bottom_Surrounded;
		if (linkBottom && linkTop && linkLeft)
			return GridSpaceOrientation.Left_Surrounded;
		if (linkRight && linkLeft && linkTop)
			return GridSpaceOrientation.Top_Surrounded;
		if (linkBottom && linkTop && linkRight)
			return GridSpaceOrientation.Right_Surrounded;
		if (linkTop && linkBottom)
			return GridSpaceOrientation.Centre_Vertical_Surrounded;
		if (linkLeft && linkRight)
			return GridSpaceOrientation.Centre_Horizontal_Surrounded;
		if (linkBottom && linkLeft)
			return GridSpaceOrientation.Bottom_Left;
		if (linkTop && linkLeft)
			return GridSpaceOrientation.Top_Left;
		if (linkTop && linkRight)
			return GridSpaceOrientation.Top_Right;
		if (linkBottom && linkRight)
			return GridSpaceOrientation.Bottom_Right;
		if (linkTop)
			return GridSpaceOrientation.Top_Alone;
		if (linkBottom)
			return GridSpaceOrientation.Bottom_Alone;
		if (linkRight)
			return GridSpaceOrientation.Right_Alone;
		if (linkLeft)
			return GridSpaceOrientation.Left_Alone;
		return GridSpaceOrientation.None;
	}
	
	/// <summary>
	/// Slot values below zero mark cells outside the grid and return the default instead of reading
	/// the array.
	/// </summary>
	protected static GridSpaceOrientation OrientationAtIndex (int index, GridSpaceOrientation[] grid, GridSpaceOrientation defaultOrientation = GridSpaceOrientation.Bottom_Left) {
		if (index < 0)
			return defaultOrientation;
		return grid[index];
	}
	
	/// <summary>
	/// Flood fill from (x, y) over 4-neighbours. The index is x + y*width; an x outside the row and
	/// positions outside the array are rejected, so the fill never wraps into the next row. When val is true it spreads through empty
	/// or angled cells; when false it spreads through filled cells.
	/// </summary>
	protected static void SetPointOccupied (int x, int y, byte[] open, GridSpaceOrientation[] grid, int width, bool val) {
		int temp = x + y*width;
		if (x < 0 || x >= width || temp >= open.Length || temp < 0)
			return;

		// checkedBit is set before the match test, so a cell that does not match is also recorded
		// and never tested again from another direction.
		if ((open[temp] & checkedBit) == checkedBit)
			return;
		// set checked
		open[temp] |= checkedBit;

		if ((CheckAngled (grid[temp]) || grid[temp] == GridSpaceOrientation.None) == val)
			open[temp] |= selectedBit;
		else
			return;
		
		// The fill recurses once per matching cell, so its depth can reach the number of matching
		// cells in one connected area.
		SetPointOccupied (x - 1, y, open, grid, width, val);
		SetPointOccupied (x + 1, y, open, grid, width, val);
		SetPointOccupied (x, y + 1, open, grid, width, val);
		SetPointOccupied (x, y - 1, open, grid, width, val);
	}
}
