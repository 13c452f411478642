using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Runs the whole grid simulation ahead of time, then replays the recorded result over real time.
/// </summary>
public class PhysicsSimulator : MonoBehaviour
{
    protected GridSpaceOrientation[,]   _physicsGrid;
    protected GridPhysicsObject[,]      _occupiedSpaces;

    protected GridPhysicsObject         _physicsObject;
    protected LevelSettings             _settings;

    protected GridPhysicsBox[]          _objects;

    public void Init( LevelSettings settings )
    {
        _settings = settings;

        // Create grid
        _physicsGrid = new GridSpaceOrientation[settings.grid.width, settings.grid.height];
        _occupiedSpaces = new GridPhysicsObject[settings.grid.width, settings.grid.height];
        _objects = settings.transform.GetComponentsInChildren<GridPhysicsBox>();

        // Place objects on our map
        for ( int i = 0; i < _objects.Length; ++i )
        {
            // Objects are always just one shape, so this is easy
            GridPoint     origin = GridUtils.PointAtPosition
                          (
                              _settings.grid.width,
                              _settings.grid.height,
                              _objects[i].transform.localPosition,
                              false,
                              1.0f
                          );

            // Box positions are read in local space with scale 1, unlike the scaled lookup in
            // PassthroughPlatform.Smooth.
            _objects[i].Add( origin.x, origin.y, _occupiedSpaces );
        }

        // Build physics grid
        Grid        grid = settings.grid;

        for ( int i = 0; i < grid.gridSpaces.Length; ++i )
        {
            GridPoint   point = GridUtils.IndexToPoint( grid.width, grid.height, i );
            _physicsGrid[point.x, point.y] = grid.gridSpaces[i];
        }
    }

    /// <summary>
    /// Advances everything in jumps to the nearest next grid change until no object reports further
    /// movement.
    /// </summary>
    public void Simulate( GridPhysicsObject o )
    {
        _physicsObject = o;

        // Add the physics object to the occupied spaces
        _physicsObject.Add( 0, 0, _occupiedSpaces );

        // Now we do a loop until the physics object reaches the time it landed at.
        bool    running = true;

        int     loops = 0;

        while ( running )
        {
            // Find the smallest tick amount before the next grid move
            long  smallestTicks = _physicsObject.TicksUntilNextGridSpace();

            for ( int i = 0; i < _objects.Length; ++i )
            {
                long      next = _objects[i].TicksUntilNextGridSpace();

                // Boxes with no pending grid move do not limit the step size.
                if ( next <= 0 )
                    continue;

                if ( next < smallestTicks || smallestTicks < 0 )
                    smallestTicks = next;
            }

            // If we have bad ticks, break out
            if ( smallestTicks < 0 )
            {
                Debug.Log( "ticks bad" );
                break;
            }

            // Try to move
            running = _physicsObject.Move( smallestTicks, _physicsGrid, _occupiedSpaces );
            
            for ( int i = 0; i < _objects.Length; ++i )
                running = _objects[i].Move( smallestTicks, _physicsGrid, _occupiedSpaces ) ? true : running;


            // Check collisions against the physics object and every object
            _physicsObject.CheckCollisions( _occupiedSpaces );

            for ( int i = 0; i < _objects.Length; ++i )
                _objects[i].CheckCollisions( _occupiedSpaces );

            loops++;
        }

        Debug.Log( loops );
    }

    public void Playback( System.Action callback )
    {
        StartCoroutine( DoPlayback( callback ) );
    }

    /// <summary>
    /// Steps every object by elapsed time each frame until all report finished, then calls the
    /// callback once.
    /// </summary>
    protected IEnumerator DoPlayback( System.Action callback )
    {
        // Run the playback simulation
        bool    running = true;

        float   time = 0.0f;

        while ( running )
        {
            // Update
            time += Time.deltaTime;

            // Replay the physics
            running = _physicsObject.Replay( time, _settings.grid );

            for ( int i = 0; i < _objects.Length; ++i )
                running = _objects[i].Replay( time, _settings.grid ) || running;

            // Wait a bit
            yield return 0;
        }

        // Call the callback when we're done
        if ( callback != null )
            callback();
    }
}
