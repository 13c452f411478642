/*
 * Spawns one destructible block per filled cell of an inherited grid and keeps the grid's
 * orientation array and those block objects in step. Initialize must run after construction,
 * because it builds the block array that DestroyBlock, StartTurn, Rewind and RefreshBlocks all
 * index. DestroyBlock edits `_gridSpaces` first and then pushes every orientation out to the
 * blocks through RefreshBlocks. Rewind goes the other way and copies each block's rewound
 * orientation back into the grid. `_blocks` runs parallel to `_gridSpaces`, with null where a cell
 * was empty at initialisation.
 */
using UnityEngine;
using System;
using System.IO;

[Serializable]
public class DestructibleBlockGrid : Grid
{
    /// <summary>
    /// Set in Initialize; RefreshBlocks uses it, so every block refreshed after a hit takes its
    /// look from this collection rather than the starting one.
    /// </summary>
    protected BlockCollection _destroyedCollection;

    /// <summary>
    /// Same length and indexing as `_gridSpaces`; entries stay null for cells that were None when
    /// Initialize ran, and those cells never get a block later.
    /// </summary>
    protected DestructibleBlock[] _blocks;

    /// <summary>
    /// The constructors only forward to Grid; no blocks exist until Initialize is called.
    /// </summary>
    public DestructibleBlockGrid(int w, int h) : base(w, h)
    {
    }

    public DestructibleBlockGrid(int w, int h, int s) : base(w, h, s)
    {
    }

    public DestructibleBlockGrid(Grid g) : base(g)
    {
    }

    public DestructibleBlockGrid(int w, int h, Grid g) : base(w, h, g)
    {
    }

    public DestructibleBlockGrid(BinaryReader reader) : base(reader)
    {
    }

    /// <summary>
    /// Call once before any other block method, since `_blocks` is null until then and every other
    /// method loops over it.
    /// </summary>
    public void Initialize(DestructibleBlock blockPrefab, BlockCollection collection, BlockCollection destroyedCollection)
    {
        _destroyedCollection = destroyedCollection;

        _blocks = new DestructibleBlock[_gridSpaces.Length];
        for(int i = 0; i < _blocks.Length; i++)
        {
            if(_gridSpaces[i] == GridSpaceOrientation.None)
            {
                continue;
            }

            _blocks[i] = GameObject.Instantiate(blockPrefab);
            Transform t = _blocks[i].transform;
            // Blocks are placed in world space here, not parented, so the grid is assumed to sit
            // at the world origin.
            t.position = GridUtils.PositionAtIndex(_width, _height, i);

            _blocks[i].Create(this, GridUtils.IndexToPoint(_width, _height, i));
            _blocks[i].SetOrientation(_gridSpaces[i], collection);
        }
    }

    /// <summary>
    /// Destroys the block at the given grid point and possibly nearby blocks depending on amount
    /// </summary>
    public void DestroyBlock(GridPoint p, Vector3 lp, int amount)
    {
        int minX, minY;

        // An even-sized square has no centre cell, so the side of the hit cell struck (lp) picks
        // which way it extends. Example with p.x=5 and amount 2: lp.x<0 gives minX 4 (cells 4 and
        // 5), otherwise minX 5 (cells 5 and 6).
        if(amount % 2 == 0)
        {
            minX = (lp.x < 0f ? p.x : p.x + 1) - (amount >> 1);
            minY = (lp.y < 0f ? p.y : p.y + 1) - (amount >> 1);
        }
        else
        {
            // Odd sizes centre on p: amount 3 at p.x=5 gives minX 4 and covers 4 to 6. Amount 0
            // gives an empty square, so only the refresh runs.
            minX = p.x - (amount >> 1);
            minY = p.y - (amount >> 1);
        }

        int mCX = minX + amount;
        int mCY = minY + amount;

        for(int x = minX; x < mCX; x++)
        {
            for(int y = minY; y < mCY; y++)
            {
                int i = GridUtils.PointToIndex(_width, _height, new GridPoint(x, y));
                // Negative indexes from PointToIndex are skipped, so parts of the square off the
                // grid are ignored.
                if(i < 0)
                {
                    continue;
                }

                if(_gridSpaces[i] == GridSpaceOrientation.None)
                {
                    continue;
                }

                GridSpaceOrientation o;
                // Already-angled cells are cleared outright. Full cells at the four square corners
                // become angled pieces, and all other full cells are cleared. With amount 1 the
                // single cell matches the first corner test, so a full block turns into an
                // Upper_Right_Angled piece instead of vanishing.
                if(GridOrientationUtils.CheckAngled(_gridSpaces[i]))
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

                SetSpaceAtIndex(i, o, true);
            }
        }

        // Runs after the whole square is edited, so each block is re-skinned once from the final
        // grid state.
        RefreshBlocks();
    }

    public void StartTurn()
    {
        for(int i = 0; i < _blocks.Length; i++)
        {
            if(_blocks[i] == null)
            {
                continue;
            }

            _blocks[i].StartTurn();
        }
    }

    public void Rewind()
    {
        for(int i = 0; i < _blocks.Length; i++)
        {
            if(_blocks[i] == null)
            {
                continue;
            }
            _blocks[i].Rewind();
            // Copies the block's rewound orientation back, so the grid data matches what is shown
            // after a rewind.
            _gridSpaces[i] = _blocks[i].orientation;
        }
    }

    protected void RefreshBlocks()
    {
        for(int i = 0; i < _gridSpaces.Length; i++)
        {
            if(_blocks[i] == null)
            {
                continue;
            }

            _blocks[i].SetOrientation(_gridSpaces[i], _destroyedCollection);
        }
    }
}
