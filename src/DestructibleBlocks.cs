/*
 * Builds one destructible block per filled cell of a referenced Grid when the component wakes,
 * parenting each under this object. Hits reshape the grid's orientation data, and RefreshBlocks
 * then re-skins every block from it. `_blocks` is indexed like `grid.gridSpaces` and holds null
 * for cells that were empty in Awake. Any hit that edits the grid has to end in RefreshBlocks for
 * the visible blocks to follow.
 */
using UnityEngine;

public class DestructibleBlocks : MonoBehaviour
{
	public Grid grid;
	/// <summary>
	/// Starting look for blocks; destroyedCollection replaces it for every block on the first
	/// refresh.
	/// </summary>
	public BlockCollection collection;
	public BlockCollection destroyedCollection;

	public DestructibleBlock blockPrefab;

	protected DestructibleBlock[] _blocks;

	private void Awake()
	{
		GridSpaceOrientation[] spaces = grid.gridSpaces;

		_blocks = new DestructibleBlock[spaces.Length];
		Transform t = transform;

		for(int i = 0; i < _blocks.Length; i++)
		{
			if(spaces[i] == GridSpaceOrientation.None)
			{
				continue;
			}

			_blocks[i] = Instantiate(blockPrefab);
			Transform ct = _blocks[i].transform;
			ct.parent = t;
			// localPosition relative to this transform, so the whole block set moves with this
			// object.
			ct.localPosition = GridUtils.PositionAtIndex(grid.width, grid.height, i);

			// The block is given this component as its owner, so hits it reports can come back to
			// DestroyBlock.
			_blocks[i].Create(this, GridUtils.IndexToPoint(grid.width, grid.height, i));
			_blocks[i].SetOrientation(spaces[i], collection);
		}
	}

	/// <summary>
	/// Destroys the block at the given grid point and possibly nearby blocks depending on amount
	/// </summary>
	public void DestroyBlock(GridPoint p, Vector3 lp, int amount)
	{
		int minX, minY;

		// Even amounts extend toward the side of p that lp points to. For example amount 2, p.y=5,
		// lp.y>=0 gives minY 5, covering rows 5 and 6. Odd amounts are centred: amount 3 gives
		// rows 4 to 6.
		if(amount % 2 == 0)
		{
			minX = (lp.x < 0f ? p.x : p.x + 1) - (amount >> 1);
			minY = (lp.y < 0f ? p.y : p.y + 1) - (amount >> 1);
		}
		else
		{
			minX = p.x - (amount >> 1);
			minY = p.y - (amount >> 1);
		}

		int mCX = minX + amount;
		int mCY = minY + amount;

		for(int x = minX; x < mCX; x++)
		{
			for(int y = minY; y < mCY; y++)
			{
				int i = GridUtils.PointToIndex(grid.width, grid.height, new GridPoint(x, y));
				if(i < 0)
				{
					continue;
				}

				if(grid.gridSpaces[i] == GridSpaceOrientation.None)
				{
					continue;
				}
				
				GridSpaceOrientation o;
				// Angled cells inside the square are removed. Full cells on its corners are cut to
				// an angled piece facing inward, and the remaining full cells are removed.
				if(GridOrientationUtils.CheckAngled(grid.gridSpaces[i]))
				{
					o = GridSpaceOrientation.None;
				}
				else if(x == minX && y == minY)
				{
					o = GridSpaceOrientation.Upper_Right_Angled;
				}
				else if(x == mCX - 1 && y == minY)
				{
					o = GridSpaceOrientation.Upper_Left_Angled;
				}
				else if(x == minX && y == mCY - 1)
				{
					o = GridSpaceOrientation.Bottom_Right_Angled;
				}
				else if(x == mCX - 1 && y == mCY - 1)
				{
					o = GridSpaceOrientation.Bottom_Left_Angled;
				}
				else
				{
					o = GridSpaceOrientation.None;
				}

				grid.SetSpaceAtIndex(i, o, true);
			}
		}

		// Needed after the loop because SetSpaceAtIndex changes only the grid data, not the block
		// objects.
		RefreshBlocks();
	}

	protected void RefreshBlocks()
	{
		GridSpaceOrientation[] spaces = grid.gridSpaces;
		for(int i = 0; i < spaces.Length; i++)
		{
			if(_blocks[i] == null)
			{
				continue;
			}
			
			_blocks[i].SetOrientation(spaces[i], destroyedCollection);
		}
	}
}
