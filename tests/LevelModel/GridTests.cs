using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace Tests.LevelModel
{
	public class GridTests : GameTest
	{
		// 6 x 5 cells centred on the origin: a 3 x 3 block on the floor at x 2..4 with a ramp at (1, 0)
		// leaning on it, drawn as the level editor draws: the blocks first, then the ramp.
		static Grid BlockWithRamp()
		{
			Grid grid = new Grid(6, 5);
			for (int x = 2; x <= 4; x++)
			{
				for (int y = 0; y <= 2; y++)
				{
					grid[new GridPoint(x, y)] = GridSpaceOrientation.All;
				}
			}
			grid[new GridPoint(1, 0)] = GridSpaceOrientation.Upper_Left_Angled;
			return grid;
		}

		static RaycastHit Shot(Vector3 from, Vector3 direction)
		{
			RaycastHit hit;
			Assert.True(Physics.Raycast(from, direction, out hit, 20f));
			return hit;
		}

		[Fact]
		public void CellsTakeTheShapeOfTheirPlaceInTheBlock()
		{
			Grid grid = BlockWithRamp();

			Assert.Equal(GridSpaceOrientation.Top_Left, grid[new GridPoint(2, 2)]);
			Assert.Equal(GridSpaceOrientation.Top_Surrounded, grid[new GridPoint(3, 2)]);
			Assert.Equal(GridSpaceOrientation.Top_Right, grid[new GridPoint(4, 2)]);
			Assert.Equal(GridSpaceOrientation.Centre_Surrounded, grid[new GridPoint(3, 1)]);
			// The floor below the grid counts as filled, so the bottom row is no bottom edge.
			Assert.Equal(GridSpaceOrientation.Right_Surrounded, grid[new GridPoint(4, 0)]);
			Assert.Equal(GridSpaceOrientation.Upper_Left_Angled, grid[new GridPoint(1, 0)]);
			Assert.Equal(GridSpaceOrientation.None, grid[new GridPoint(0, 0)]);

			// A ramp with nothing to lean on is dropped.
			grid[new GridPoint(1, 3)] = GridSpaceOrientation.Upper_Right_Angled;
			Assert.Equal(GridSpaceOrientation.None, grid[new GridPoint(1, 3)]);
		}

		[Fact]
		public void CollidersWallEveryOpenFaceOfTheBlockAndSlopeTheRamp()
		{
			List<BoxCollider> colliders = BlockWithRamp().GenerateColliders(0, false);

			// Cell edges: x from -3 to 3, y from -2.5 to 2.5; the block spans x -1..2, y -2.5..0.5.
			RaycastHit left = Shot(new Vector3(-5f, -1f, 0f), Vector3.right);
			Assert.Equal(-1f, left.point.x, 3);
			Assert.Equal(Vector3.left, left.normal);
			RaycastHit top = Shot(new Vector3(0.5f, 5f, 0f), Vector3.down);
			Assert.Equal(0.5f, top.point.y, 3);
			Assert.Equal(Vector3.up, top.normal);
			RaycastHit right = Shot(new Vector3(5f, -2f, 0f), Vector3.left);
			Assert.Equal(2f, right.point.x, 3);
			Assert.Equal(Vector3.right, right.normal);

			// The ramp's face runs through its cell's centre (-1.5, -2), facing up and to the left.
			RaycastHit ramp = Shot(new Vector3(-1.5f, 5f, 0f), Vector3.down);
			Assert.Equal(-2f, ramp.point.y, 2);
			Assert.True(ramp.normal.x < -0.6f && ramp.normal.y > 0.6f, ramp.normal.ToString());

			// Open cells stay open: no borders were asked for.
			Assert.False(Physics.Raycast(new Vector3(-5f, 1.5f, 0f), Vector3.right, 20f));
			Assert.False(Physics.Raycast(new Vector3(-2.5f, 5f, 0f), Vector3.down, 20f));
			Assert.Equal(3, colliders.Count);
		}

		[Fact]
		public void AFillStaysInsideTheRowsItReaches()
		{
			// 4 x 3 cells, a wall down column 1: filling the empty left column leaves the right side
			// alone, also from the first column's cells.
			Grid grid = new Grid(4, 3);
			for (int y = 0; y < 3; y++)
			{
				grid[new GridPoint(1, y)] = GridSpaceOrientation.All;
			}
			grid.FillGridAtIndex(0, true);

			Assert.NotEqual(GridSpaceOrientation.None, grid[new GridPoint(0, 2)]);
			for (int y = 0; y < 3; y++)
			{
				Assert.Equal(GridSpaceOrientation.None, grid[new GridPoint(2, y)]);
				Assert.Equal(GridSpaceOrientation.None, grid[new GridPoint(3, y)]);
			}
		}

		[Fact]
		public void BordersSitOutsideTheGridAtTheCollidersScale()
		{
			// 4 x 2 cells at scale 2 span x -4..4 and y -2..2; a block in the bottom right corner.
			Grid grid = new Grid(4, 2);
			grid[new GridPoint(3, 0)] = GridSpaceOrientation.All;
			List<BlockColliderData> colliders = GridOrientationUtils.SampleBlockColliders(4, 2, grid.GetEdges(), true, 2f);

			Assert.Equal(5, colliders.Count);
			BlockColliderData block = colliders[0], top = colliders[1], right = colliders[4];
			Assert.Equal(4f, block.position.x + block.scale.x * 0.5f, 3);
			Assert.Equal(4f, right.position.x - right.scale.x * 0.5f, 3);
			Assert.Equal(4f, right.scale.y, 3);
			Assert.Equal(2f, top.position.y - top.scale.y * 0.5f, 3);
			Assert.Equal(12f, top.scale.x, 3);
		}

		[Fact]
		public void ARampUnderTheCeilingCastsItsSlantedShadow()
		{
			// BlockWithRamp upside down: the block hangs from the ceiling, the ramp at (1, 4) in the
			// top row under it.
			Grid grid = new Grid(6, 5);
			for (int x = 2; x <= 4; x++)
			{
				for (int y = 2; y <= 4; y++)
				{
					grid[new GridPoint(x, y)] = GridSpaceOrientation.All;
				}
			}
			grid[new GridPoint(1, 4)] = GridSpaceOrientation.Upper_Left_Angled;
			Assert.Equal(GridSpaceOrientation.Bottom_Left_Angled, grid[new GridPoint(1, 4)]);

			List<ShadowData> shadows = GridOrientationUtils.GenerateShadows(grid, 180f, 7.5f);
			// Its slanted face runs from the cell's top left corner (-2, 2.5) to its bottom right (-1, 1.5).
			Assert.Contains(shadows, s => s.topLeft == new Vector3(-2f, 2.5f, 0f) && s.topRight == new Vector3(-1f, 1.5f, 0f));
		}
	}
}
