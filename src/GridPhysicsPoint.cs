using UnityEngine;

/// <summary>
/// A point shot that steps through the grid one cell at a time and records a keyframe at every
/// bounce. It stops being simulated after 10 collisions.
/// </summary>
public class GridPhysicsPoint : GridPhysicsObject
{
	/// <summary>
	/// Bounce counter. Once it reaches 10, both TicksUntilNextGridSpace and Move end the
	/// simulation.
	/// </summary>
	protected int _collisions;
	
	/// <summary>
	/// These hold the cell and sub-tick position from before the last unblocked Move.
	/// CheckCollisions restores them when the shot lands on a box.
	/// </summary>
	protected int _lastGridX;
	protected int _lastGridY;
	protected long _lastLocalX;
	protected long _lastLocalY;
	
	public GridPhysicsPoint()
	{
	}
	
	/// <summary>
	/// The point always registers at its own current cell, so gX and gY are not used.
	/// </summary>
	public override void Add(int gX, int gY, GridPhysicsObject[,] objects)
	{
		objects[_gridX, _gridY] = this;
	}
	
	/// <summary>
	/// The shot starts at the centre of cell p, and the first keyframe records that start. A
	/// direction of 1 gives 400 units per tick.
	/// </summary>
	public void Fire(long xDir, long yDir, GridPoint p)
	{
		PhysicsKeyframe keyframe = new PhysicsKeyframe();
		keyframe.gridX = p.x;
		keyframe.gridY = p.y;
		keyframe.localX = gridSpaceCenter;
		keyframe.localY = gridSpaceCenter;
		
		_keyframes.Add(keyframe);
		
		_gridX = p.x;
		_gridY = p.y;
		_localX = gridSpaceCenter;
		_localY = gridSpaceCenter;
		_xVelocity = xDir * 25 * 16; // Have to shift these up by 16 because of 1/16 unit precision
		_yVelocity = yDir * 25 * 16;
	}
	
	/// <summary>
	/// Returns the ticks until the next straight or diagonal cell-edge crossing, or -1 when nothing
	/// more should be simulated. The +1 on each result makes the move step past the edge, because
	/// integer division rounds down.
	/// </summary>
	public override long TicksUntilNextGridSpace()
	{
		// Extreme failsafe
		if (_collisions >= 10)
		{
			return -1;
		}
		
		// Are we even moving?
		if (_xVelocity == 0 && _yVelocity == 0)
		{
			return -1;
		}
		
		long xDistance;

		// Calculate how many ticks it will take to hit a horizontal grid edge.
		if (_xVelocity < 0)
		{
			xDistance = -_localX;
		}
		else
		{
			xDistance = unitsPerGridSpace - _localX;
		}

		// Calculate how many ticks it will take to hit a vertical grid edge.
		long yDistance;

		if (_yVelocity < 0)
		{
			yDistance = -_localY;
		}
		else
		{
			yDistance = unitsPerGridSpace - _localY;
		}
		
		long gridXTicks;
		long gridYTicks;
		
		if (_xVelocity != 0)
		{
			gridXTicks = xDistance / _xVelocity;
		}
		else
		{
			gridXTicks = -1;
		}
		
		if (_yVelocity != 0)
		{
			gridYTicks = yDistance / _yVelocity;
		}
		else
		{
			gridYTicks = -1;
		}
		
		// Angled grid spaces
		long xAngledVelocity = _xVelocity + _yVelocity;
		long yAngledVelocity = _yVelocity - _xVelocity;
		
		long xAngledLocal = _localX + _localY;
		// Adding unitsPerGridSpace keeps this value from going negative. The wraps below bring
		// both angled coordinates back into [0, unitsPerGridSpace).
		long yAngledLocal = unitsPerGridSpace + _localY - _localX;

		if (xAngledLocal >= unitsPerGridSpace)
		{
			xAngledLocal -= unitsPerGridSpace;
		}

		if (yAngledLocal >= unitsPerGridSpace)
		{
			yAngledLocal -= unitsPerGridSpace;
		}
		
		// Calculate how many ticks it will take to hit a horizontal grid edge.
		long xAngledDistance;

		if (xAngledVelocity < 0)
		{
			xAngledDistance = -xAngledLocal;
		}
		else
		{
			xAngledDistance = unitsPerGridSpace - xAngledLocal;
		}

		// Calculate how many ticks it will take to hit a vertical grid edge.
		long yAngledDistance;

		if (yAngledVelocity < 0)
		{
			yAngledDistance = -yAngledLocal;
		}
		else
		{
			yAngledDistance = unitsPerGridSpace - yAngledLocal;
		}
		
		if (xAngledVelocity != 0)
		{
			long gridXAngledTicks = xAngledDistance / xAngledVelocity;
			
			// The earlier of the straight and diagonal crossings wins. A negative value means that
			// axis has no crossing.
			if (gridXTicks < 0 || gridXAngledTicks < gridXTicks)
			{
				gridXTicks = gridXAngledTicks;
			}
		}
		
		if (yAngledVelocity != 0)
		{
			long gridYAngledTicks = yAngledDistance / yAngledVelocity;
			
			if (gridYTicks < 0 || gridYAngledTicks < gridYTicks)
			{
				gridYTicks = gridYAngledTicks;
			}
		}

		if (gridYTicks < 0)
		{
			return gridXTicks + 1;
		}
		else if (gridXTicks < 0)
		{
			return gridYTicks + 1;
		}
		else if (gridXTicks < gridYTicks)
		{
			return gridXTicks + 1;
		}
		else
		{
			return gridYTicks + 1;
		}
	}

	// Returns true if we should be simulated again.
	public override bool Move(long ticks, GridSpaceOrientation[,] grid, GridPhysicsObject[,] objects)
	{
		// Advances all ticks in one step. This assumes the move reaches at most one neighbouring
		// cell, which holds when ticks comes from TicksUntilNextGridSpace. If both axes cross, the
		// shot enters the diagonal neighbour.
		if (_collisions >= 10)
		{
			return false;
		}
		
		// First evaluate new grid space position per x and y independently.
		long newLocalX = _localX + ticks * _xVelocity;
		long newLocalY = _localY + ticks * _yVelocity;
		
		int gridXDir = 0;
		int gridYDir = 0;
		
		if (newLocalX >= unitsPerGridSpace)
		{
			gridXDir = 1;
		}
		else if (newLocalX < 0L)
		{
			gridXDir = -1;
		}
		
		if (newLocalY >= unitsPerGridSpace)
		{
			gridYDir = 1;
		}
		else if (newLocalY < 0L)
		{
			gridYDir = -1;
		}
		
		int gridX = _gridX + gridXDir;
		int gridY = _gridY + gridYDir;
		long wrappedLocalX = newLocalX - (gridXDir * unitsPerGridSpace);
		long wrappedLocalY = newLocalY - (gridYDir * unitsPerGridSpace);
		
		bool blocked;

		long xAngledLocal = wrappedLocalX + wrappedLocalY;
		long yAngledLocal = unitsPerGridSpace + wrappedLocalY - wrappedLocalX;

		// Angled cells block only one triangular half, tested in rotated coordinates. Any other
		// value except None blocks the whole cell.
		switch (grid[gridX, gridY])
		{
			case GridSpaceOrientation.Upper_Left_Angled:
				blocked = yAngledLocal < unitsPerGridSpace;
				break;
			case GridSpaceOrientation.Upper_Right_Angled:
				blocked = xAngledLocal < unitsPerGridSpace;
				break;
			case GridSpaceOrientation.Bottom_Left_Angled:
				blocked = xAngledLocal >= unitsPerGridSpace;
				break;
			case GridSpaceOrientation.Bottom_Right_Angled:
				blocked = yAngledLocal >= unitsPerGridSpace;
				break;
			default:
				blocked = grid[gridX, gridY] != GridSpaceOrientation.None;
				break;
		}

		// The impact position is taken two ticks before the crossing so it lies back inside the
		// current cell.
		long subTicks = ticks - 2;

		long subLocalX = _localX + subTicks * _xVelocity;
		long subLocalY = _localY + subTicks * _yVelocity;
		
		// If successful movement, recalculate wrapping, mark new position, and remove old position.
		if (!blocked)
		{
			// The shot clears or claims a cell only when the slot is its own or empty, so another
			// object's entry is never overwritten.
			if (objects[_gridX, _gridY] == this)
			{
				objects[_gridX, _gridY] = null;
			}
		
			if (objects[gridX, gridY] == null)
			{
				objects[gridX, gridY] = this;
			}
			
			// This is the rewind point CheckCollisions uses if a box occupies the new cell.
			_lastLocalX = subLocalX;
			_lastLocalY = subLocalY;

			_lastGridX = _gridX;
			_lastGridY = _gridY;
		
			_localX = wrappedLocalX;
			_localY = wrappedLocalY;
			_gridX = gridX;
			_gridY = gridY;
			
			_ticksSinceLastKeyframe += ticks;
			
			return true;
		}
		
		// Else, calculate position at point of impact, modify velocity, and save new path.
		_localX = subLocalX;
		_localY = subLocalY;
		
		PhysicsKeyframe keyframe = new PhysicsKeyframe();
		keyframe.gridX = _gridX;
		keyframe.gridY = _gridY;
		keyframe.localX = _localX;
		keyframe.localY = _localY;
		keyframe.ticks = _ticksSinceLastKeyframe + ticks;

		_keyframes.Add(keyframe);
		
		_collisions++;

		GridSpaceOrientation orientation = grid[gridX, gridY];

		if (GridOrientationUtils.CheckAngled(orientation) == false)
		{
			// On a flat wall, each axis that crossed an edge is reversed, so a corner entry
			// reverses both.
			if (gridXDir != 0)
			{
				_xVelocity = -_xVelocity;
			}
			if (gridYDir != 0)
			{
				_yVelocity = -_yVelocity;
			}
		}
		else
		{
			// Reflection happens in rotated space and is then rotated back. For example, (400,0)
			// hitting Upper_Right_Angled becomes angled (400,-400), then (-400,-400), then
			// velocity (0,-400). The halving is exact because both sums share parity.
			long angledX = _xVelocity + _yVelocity;
			long angledY = _yVelocity - _xVelocity;

			if (orientation == GridSpaceOrientation.Upper_Right_Angled || orientation == GridSpaceOrientation.Bottom_Left_Angled)
			{
				angledX = -angledX;
			}
			else
			{
				angledY = -angledY;
			}

			_xVelocity = (angledX - angledY) / 2;
			_yVelocity = (angledX + angledY) / 2;
		}
		
		_ticksSinceLastKeyframe = 0;

		return _collisions < 10;
	}
	
	// Does a final check for collision against a box
	public override void CheckCollisions(GridPhysicsObject[,] objects)
	{
	 	// This runs after Move. If the cell holds a box, the shot hits it, reverses only its x
	 	// velocity, and rewinds to the pre-move position with a new keyframe.
	 	GridPhysicsObject ourObject = objects[_gridX, _gridY];
	
		// Leave early if we're simply checking against nothing or ourselves
		if (ourObject == this || ourObject == null)
		{
			return;
		}
		
		// Leave early if we're not a box
		GridPhysicsBox box = ourObject as GridPhysicsBox;
		if (box == null)
		{
			return;
		}
		
		box.Hit(_xVelocity, _yVelocity);
		_xVelocity = -_xVelocity;
		
		// Undo our move earlier this frame
		_gridX = _lastGridX;
		_gridY = _lastGridY;
		_localX = _lastLocalX;
		_localY = _lastLocalY;
		
		PhysicsKeyframe keyframe = new PhysicsKeyframe();
		keyframe.gridX = _gridX;
		keyframe.gridY = _gridY;
		keyframe.localX = _localX;
		keyframe.localY = _localY;
		keyframe.ticks = _ticksSinceLastKeyframe;

		_keyframes.Add(keyframe);

		_ticksSinceLastKeyframe = 0;

		_collisions++;
	}
}
