/*
 * Moves a one-cell box through a terrain grid in fixed-point steps, keeps an occupancy array of
 * GridPhysicsObject references up to date and records keyframes for later replay. Add places the
 * box at a cell centre with no velocity, and Hit adds velocity and records a keyframe.
 * TicksUntilNextGridSpace tells how long the box can travel before it reaches the next cell-centre
 * line. Move advances it; on reaching a filled terrain cell, Move snaps the box back to its
 * current cell centre, records a keyframe and stops it.
 */
using UnityEngine;

public class GridPhysicsBox : GridPhysicsObject
{
    public GridPhysicsBox()
    {}

    public override void Add(int gX, int gY, GridPhysicsObject[,] objects)
    {
        _gridX = gX;
        _gridY = gY;
        // A box at the centre overlaps only its own cell, so registering this one slot matches the
        // occupancy Move computes.
        _localX = gridSpaceCenter;
        _localY = gridSpaceCenter;
        _xVelocity = 0;
        _yVelocity = 0;
        objects[gX, gY] = this;
    }

    public override long TicksUntilNextGridSpace()
    {
        if (_xVelocity == 0 && _yVelocity == 0)
            return -1;
        // For each axis, the code finds the signed distance to the next cell-centre line in the
        // direction of travel and divides it by the velocity. Example: with localX at
        // gridSpaceCenter and a rightward velocity of unitsPerTick, xUnits is unitsPerGridSpace
        // and xTicks is 2^54 / 2^30 = 2^24, one second of ticks.
        long xUnits, yUnits;

        if (_xVelocity < 0)
        {
            // For leftward motion the distance is negative, so dividing by the negative velocity
            // gives a positive tick count. From the right half it reaches this cell's centre; from
            // the left half it reaches the previous cell's centre, since localX + gridSpaceCenter
            // measures from there.
            if (_localX >= gridSpaceCenter)
            {
                xUnits = -(_localX - gridSpaceCenter);
            }
            else
            {
                xUnits = -(_localX + gridSpaceCenter);
            }
        }
        else
        {
            // Rightward motion mirrors this: the right half measures to the next cell's centre,
            // the left half to this cell's own centre.
            if (_localX >= gridSpaceCenter)
            {
                xUnits = unitsPerGridSpace - (_localX - gridSpaceCenter);
            }
            else
            {
                xUnits = unitsPerGridSpace - (_localX + gridSpaceCenter);
            }
        }

        // The y axis follows the same rules as x.
        if (_yVelocity < 0)
        {
            if (_localY >= gridSpaceCenter)
            {
                yUnits = -(_localY - gridSpaceCenter);
            }
            else
            {
                yUnits = -(_localY + gridSpaceCenter);
            }
        }
        else
        {
            if (_localY >= gridSpaceCenter)
            {
                yUnits = unitsPerGridSpace - (_localY - gridSpaceCenter);
            }
            else
            {
                yUnits = unitsPerGridSpace - (_localY + gridSpaceCenter);
            }
        }

        long xTicks;
        if (_xVelocity != 0)
        {
            xTicks = xUnits / _xVelocity;
        }
        else
        {
            // A zero-velocity axis yields -1, so the comparison below picks the other axis.
            xTicks = -1;
        }

        long yTicks;
        if (_yVelocity != 0)
        {
            yTicks = yUnits / _yVelocity;
        }
        else
        {
            yTicks = -1;
        }

        // The nearer crossing wins. Truncating division can stop just short of the line, and the
        // extra tick carries the box to or past it.
        if (yTicks < 0)
            return xTicks + 1;
        if (xTicks < 0)
            return yTicks + 1;
        if (xTicks < yTicks)
            return xTicks + 1;
        else
            return yTicks + 1;
    }

    public override bool Move(long ticks, GridSpaceOrientation[,] grid, GridPhysicsObject[,] objects)
    {
        // A still box only adds the time toward its next keyframe and reports no movement.
        if (_xVelocity == 0 && _yVelocity == 0)
        {
            _ticksSinceLastKeyframe += ticks;
            return false;
        }

        long newXPos = _localX + ticks * _xVelocity;
        long newYPos = _localY + ticks * _yVelocity;

        // Only one cell step per axis is handled, so the tick count must keep travel within one
        // cell. newLocalX and newLocalY are rebased into the new cell's 0 to unitsPerGridSpace
        // range.
        int gridXMove = 0;
        int gridYMove = 0;
        if (newXPos >= unitsPerGridSpace)
            gridXMove = 1;
        else if (newXPos < 0)
            gridXMove = -1;
        if (newYPos >= unitsPerGridSpace)
            gridYMove = 1;
        else if (newYPos < 0)
            gridYMove = -1;

        //Adjust to grid movement
        int gridXPos = _gridX + gridXMove;
        int gridYPos = _gridY + gridYMove;
        long newLocalX = newXPos - gridXMove * unitsPerGridSpace;
        long newLocalY = newYPos - gridYMove * unitsPerGridSpace;

        //Check collisions with falloff grid spots
        //Whose grid location and where we have to remove
        int topGridY, bottomGridY, leftGridX, rightGridX;
        // A box off its cell centre straddles two cells on that axis: right of centre it covers
        // this cell and the next, left of centre the previous one and this one, and exactly at
        // centre only this one. In total it covers one, two or four cells.
        if (newLocalX > gridSpaceCenter)
        {
            leftGridX = gridXPos;
            rightGridX = gridXPos + 1;
        }
        else if (newLocalX < gridSpaceCenter)
        {
            leftGridX = gridXPos - 1;
            rightGridX = gridXPos;
        }
        else
        {
            leftGridX = gridXPos;
            rightGridX = gridXPos;
        }
        if (newLocalY > gridSpaceCenter)
        {
            topGridY = gridYPos + 1;
            bottomGridY = gridYPos;
        }
        else if (newLocalY < gridSpaceCenter)
        {
            topGridY = gridYPos;
            bottomGridY = gridYPos - 1;
        }
        else
        {
            topGridY = gridYPos;
            bottomGridY = gridYPos;
        }

        bool stopMove = false;
        // Any non-None terrain cell in the covered block stops the move; entries in the object
        // grid do not.
        for (int j=bottomGridY;j<=topGridY;j++)
        {
            for (int i=leftGridX;i<=rightGridX;i++)
            {
                if (grid[i,j] != GridSpaceOrientation.None)
                {
                    stopMove = true;
                    break;
                }
            }
        }
        int oldLeftGridX, oldRightGridX, oldTopGridY, oldBottomGridY;
        // The old covered block is found the same way from the current position, and only slots
        // still holding this box are cleared, so other objects' entries stay untouched.
        if (_localX > gridSpaceCenter)
        {
            oldLeftGridX = _gridX;
            oldRightGridX = _gridX + 1;
        }
        else if (_localX < gridSpaceCenter)
        {
            oldLeftGridX = _gridX - 1;
            oldRightGridX = _gridX;
        }
        else
        {
            oldLeftGridX = _gridX;
            oldRightGridX = _gridX;
        }
        if (_localY > gridSpaceCenter)
        {
            oldTopGridY = _gridY + 1;
            oldBottomGridY = _gridY;
        }
        else if (_localY < gridSpaceCenter)
        {
            oldTopGridY = _gridY;
            oldBottomGridY = _gridY - 1;
        }
        else
        {
            oldTopGridY = _gridY;
            oldBottomGridY = _gridY;
        }
        //Remove from old spots in object grid
        for (int j = oldBottomGridY; j <= oldTopGridY; j++)
        {
            for (int i = oldLeftGridX; i <= oldRightGridX; i++)
            {
                if (objects[i, j] != this)
                    continue;
                objects[i, j] = null;
            }
        }

        if (!stopMove)
        {
            //Move to new spots in object grid
            for (int j = bottomGridY; j <= topGridY; j++)
            {
                for (int i = leftGridX; i <= rightGridX; i++)
                {
                    // Slots held by another object are left to it rather than taken over.
                    if (objects[i, j] != null)
                        continue;
                    objects[i, j] = this;
                }
            }
            //Move the box
            _localX = newLocalX;
            _localY = newLocalY;
            _gridX = gridXPos;
            _gridY = gridYPos;
            _ticksSinceLastKeyframe += ticks;
            return true;
        }
        //We collided with something
        else
        {
            // On collision the box does not advance: it returns to the centre of the cell it was
            // in and re-registers there. It then records a keyframe whose ticks cover all the time
            // since the previous keyframe, including this step, before its velocity is zeroed.
            _localX = gridSpaceCenter;
            _localY = gridSpaceCenter;
            objects[_gridX, _gridY] = this;
            PhysicsKeyframe k = new PhysicsKeyframe();
            k.gridX = _gridX;
            k.gridY = _gridY;
            k.localX =  _localX;
            k.localY = _localY;
            k.ticks = _ticksSinceLastKeyframe + ticks;
            _keyframes.Add(k);
            _xVelocity = 0;
            _yVelocity = 0;
            _ticksSinceLastKeyframe = 0;
            return false;
        }
    }

    public override void CheckCollisions(GridPhysicsObject[,] objects)
    {
        
    }

    public void Hit(long xV, long yV)
    {
        // Velocity adds to any existing motion. The keyframe places the box at its cell centre
        // whatever its local offset, spans the time since the last keyframe, and starts a new
        // interval.
        _xVelocity += xV;
        _yVelocity += yV;
        //Create a stopping keyframe
        PhysicsKeyframe k = new PhysicsKeyframe();
        k.gridX = _gridX;
        k.gridY = _gridY;
        k.localX = gridSpaceCenter;
        k.localY = gridSpaceCenter;
        k.ticks = _ticksSinceLastKeyframe;
        _keyframes.Add(k);
        _ticksSinceLastKeyframe = 0;
    }
}
