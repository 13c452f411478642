/*
 * Builds a kinematic platform at play time and moves it along one axis and turns it about z.
 * OnPlay assembles the tile mesh, box collider and rigidbody from width and offset. It also lays a
 * separate rail object along the travel path and may start motion at once; otherwise Hit starts it
 * later. A finite move or turn runs as a GoKitLite physics tween that clears its activated flag
 * when done. An endlessly looping one runs as a coroutine that steps after each physics update.
 * StartTurn snapshots pose, timers and activation count so Rewind can restore them.
 */
using UnityEngine;
using System.Collections;
using System.IO;

public class MovingPlatform : RewindableSaveableObject
{
    [Header( "Move Settings" )]
    public PlatformMoveType moveType;                                                                   // Direction of travel
    public int              moveAmount;                                                                 // Amount of tiles to move
    public SerializedGoKitSettings  moveSettings;                                                             // Gokit settings to move the platform

    /// <summary>
    /// rotateAmount is the z turn in degrees; any nonzero value also swaps a rotator piece into the
    /// mesh and makes GenerateTrack draw a single track from the origin.
    /// </summary>
    [Header( "Rotate Settings" )]
    [Space(10)]
    public int              rotateAmount;

    public SerializedGoKitSettings  rotateSettings;

    /// <summary>
    /// Shifts which tile sits at the local origin and carries the rotator; the width and offset
    /// setters keep it between minOffset and maxOffset.
    /// </summary>
    [SerializeField]
    protected int           _offset;

    /// <summary>
    /// Auto flags start motion once from OnPlay, with no sound and no count; bulletActivate lets
    /// Hit start it with sound, counted against maxActivationCount.
    /// </summary>
    [Space(10)]
    [Header( "Activation Settings" )]
    public bool             autoActivatePosition;
    public bool             autoActivateRotation;
    public bool             bulletActivate;

    /// <summary>
    /// Pieces combined by GenerateMesh and GenerateTrackMesh; a fill mesh is drawn at random for
    /// each middle tile, so the look can change from one play to the next.
    /// </summary>
    [Header( "Mesh Settings" )]
    [Space(10)]
    public Mesh[]           fillMeshes;
    public Mesh             leftMesh;
    public Mesh             rightMesh;
    public Mesh             leftRotatorMesh;
    public Mesh             rightRotatorMesh;
    public Mesh             middleRotatorMesh;

    public Mesh             leftTrackMesh;
    public Mesh             rightTrackMesh;
    public Mesh             middleTrackMesh;

    public Material         material;


    [Space(10)]
    [Header( "Sound Settings" )]
    public SoundCollection      sounds;

    /// <summary>
    /// Added in OnPlay; every move, turn, snapshot and rewind goes through this body, so StartTurn
    /// and Rewind need OnPlay to have run first.
    /// </summary>
    protected Rigidbody     _rigidbody;
    /// <summary>
    /// Pose when play began; the endless routines lerp from here, so they swing about the start
    /// pose wherever the platform is now.
    /// </summary>
    protected Vector3       _startPosition;
    protected Vector3       _startRotation;

    /// <summary>
    /// Handles of the finite tweens, stopped by Rewind when a turn's activation is undone.
    /// </summary>
    protected GoKitLite.PhysicsTweenReference   _moveReference;
    protected GoKitLite.PhysicsTweenReference   _rotateReference;
    /// <summary>
    /// Block a second DoMove or DoRotate while one runs; a finite tween clears its flag in
    /// OnFinishMove or OnFinishRotate, an endless coroutine only through Rewind.
    /// </summary>
    protected bool          _moveActivated;
    protected bool          _rotateActivated;

    /// <summary>
    /// Counts Hit activations; Rewind compares it with the snapshot to decide whether motion
    /// started this turn and must be cancelled.
    /// </summary>
    protected int           _activationCount;
	/// <summary>
	/// Zero or less lets Hit activate without limit.
	/// </summary>
	public int maxActivationCount = 1;
    /// <summary>
    /// Phase and direction of the endless routines; Rewind writes them back and the routines read
    /// them every step, so a rewound loop resumes from the snapshot phase.
    /// </summary>
    protected float         _moveTime;
    protected float         _rotateTime;
    protected int           _moveDirection;
    protected int           _rotateDirection;

    protected int           _lastTurnActivationCount;
    protected Vector3       _lastTurnPosition;
    protected Quaternion    _lastTurnRotation;
    protected float         _lastTurnMoveTime;
    protected float         _lastTurnRotateTime;
    protected int           _lastTurnMoveDirection;
    protected int           _lastTurnRotateDirection;

    /// <summary>
    /// Seconds the endless routines hold still before stepping again; zero until Rewind sets them.
    /// </summary>
    protected float         _movePauseDuration;
    protected float         _rotatePauseDuration;

    /// <summary>
    /// Tile count; the width setter refuses values below 2, and GenerateMesh places a left and a
    /// right piece for every width.
    /// </summary>
    [SerializeField]
    [Space(10)]
    [Header( "Size Settings" )]
    protected int           _width = 2;

    #region Public Accessors

    public override bool destroyed
    {
        // Uses Unity's overloaded null comparison, so this becomes true once the object is
        // destroyed even while references to it remain.
        get { return this == null; }
    }

    public int width
    {
        get { return _width; }
        set
        {
            // Widths below 2 are ignored, keeping the old width.
            if ( value < 2 )
                return;

            if ( _width == value )
                return;

            _width = value;

            // The offset range depends on width, so shrinking can pull the offset in: width 4 to 3
            // with offset 2 leaves offset 1.
            _offset = Mathf.Clamp( _offset, minOffset, maxOffset );
        }
    }

    public int offset
    {
        get { return _offset; }
        set
        {
            if ( _offset == value )
                return;

            _offset = Mathf.Clamp( value, minOffset, maxOffset );
        }
    }

    public int minOffset
    {
        get
        {
            int   half = _width / 2;
            // Together with maxOffset this gives exactly width choices: width 2 gives 0..1, width
            // 3 gives -1..1, width 4 gives -1..2.
            return -half + ( ( half * 2 != _width ) ? 0 : 1 );
        }
    }

    public int maxOffset
    {
        get
        {
            return _width / 2;
        }
    }

    public Vector3 movePosition
    {
        get
        {
            switch ( moveType )
            {
                case PlatformMoveType.NONE:           return Vector3.zero;
                case PlatformMoveType.HORIZONTAL:     return new Vector3( moveAmount, 0.0f, 0.0f );
                case PlatformMoveType.VERTICAL:       return new Vector3( 0.0f, moveAmount, 0.0f );
            }

            // Any other move type falls back to vertical travel.
            return new Vector3( 0.0f, moveAmount, 0.0f );
        }
    }

    #endregion

    #region Overriden functions

    public override void SerializeData(BinaryWriter writer)
    {
        // Field order here must match DeserializeData exactly, since the stream carries no field
        // names; moveType is stored as a single byte.
        base.SerializeData( writer );

        writer.Write( (byte)moveType );
        writer.Write( moveAmount );

        moveSettings.Serialize( writer );

        writer.Write( rotateAmount );

        rotateSettings.Serialize( writer );

        writer.Write( _width );
        writer.Write( _offset );

        writer.Write( autoActivatePosition );
        writer.Write( autoActivateRotation );
        writer.Write( bulletActivate );
		writer.Write( maxActivationCount );
    }

    public override void DeserializeData(BinaryReader reader, byte version)
    {
        base.DeserializeData( reader, version );

        // Reads in the order SerializeData wrote; version is only passed on to the base class.
        moveType = (PlatformMoveType)reader.ReadByte();
        moveAmount = reader.ReadInt32();

        moveSettings = new SerializedGoKitSettings( reader );

        rotateAmount = reader.ReadInt32();

        rotateSettings = new SerializedGoKitSettings( reader );

        _width = reader.ReadInt32();

        _offset = reader.ReadInt32();

        autoActivatePosition = reader.ReadBoolean();
        autoActivateRotation = reader.ReadBoolean();
        bulletActivate = reader.ReadBoolean();
		maxActivationCount = reader.ReadInt32();
    }

    public override void OnPlay()
    {
        base.OnPlay();

        // Generate the platform's mesh. 
        MeshFilter  filter = gameObject.AddComponent<MeshFilter>();
        filter.sharedMesh = GenerateMesh();

        // Give the mesh a renderer and material
        MeshRenderer    renderer = gameObject.AddComponent<MeshRenderer>();
        renderer.sharedMaterial = material;

        // Create a collider
        BoxCollider    coll = gameObject.AddComponent<BoxCollider>();
        // Centres the box on the tile strip: width 4 with offset 0 has tiles at x -1..2, so centre
        // 0.5; width 3 has tiles at -1..1, so centre 0.
        coll.center = new Vector3( -_offset + ( ( _width % 2 == 0 ) ? 0.5f : 0.0f ), 0.0f, 0.0f );
        coll.size = new Vector3( _width, 1.0f, 5.0f );

        // Create a rigidbody
        _rigidbody = gameObject.AddComponent<Rigidbody>();
        // Kinematic so tweens and MovePosition drive it rather than physics forces.
        _rigidbody.isKinematic = true;

        // Cache the position and rotation
        _startPosition = _rigidbody.position;
        // Kept as euler angles so RotateRoutine can add rotateAmount to z directly.
        _startRotation = _rigidbody.rotation.eulerAngles;


        // Generate track mesh
        GenerateTrack();

        // Auto-activate?
        if ( autoActivatePosition )
            DoMove();

        if ( autoActivateRotation )
            DoRotate();
    }

    public override void StartTurn()
    {
        // Store values
        _lastTurnActivationCount = _activationCount;
        // The rigidbody pose is stored rather than the transform, because all motion goes through
        // the body.
        _lastTurnPosition = _rigidbody.position;
        _lastTurnRotation = _rigidbody.rotation;
        _lastTurnMoveTime = _moveTime;
        _lastTurnRotateTime = _rotateTime;
        _lastTurnMoveDirection = _moveDirection;
        _lastTurnRotateDirection = _rotateDirection;
    }

    public override void Rewind()
    {
        // Return to state before turn


        _moveTime = _lastTurnMoveTime;
        _rotateTime = _lastTurnRotateTime;
        _moveDirection = _lastTurnMoveDirection;
        _rotateDirection = _lastTurnRotateDirection;

        // Both endless routines wait 1.75 seconds after every rewind, whether or not this turn
        // touched them.
        _movePauseDuration = 1.75f;
        _rotatePauseDuration = 1.75f;

        _rigidbody.position = _lastTurnPosition;
        _rigidbody.rotation = _lastTurnRotation;

        // With no activation this turn, running tweens and loops carry on from the restored pose;
        // only a turn that counted an activation is undone.
        if ( _lastTurnActivationCount == _activationCount )
            return;

        _activationCount = _lastTurnActivationCount;
        _moveReference.stop( false );
        _rotateReference.stop( false );
        // Endless moves and rotations run as coroutines, which are stopped along with the tweens.
        StopAllCoroutines();

        // Clearing both flags lets the next DoMove and DoRotate start afresh.
        _moveActivated = false;
        _rotateActivated = false;
    }

    #endregion

    #region Event functions

    public void Hit( BulletHitInfo info )
    {
        if ( !bulletActivate )
            return;

        // With a cap of 1, the first hit passes at count 0 and every later hit is refused until
        // Rewind lowers the count.
        if ( maxActivationCount > 0 && _activationCount >= maxActivationCount)
            return;

        // Counted before DoMove and DoRotate, so a hit still counts when both refuse because
        // motion is already running.
        _activationCount++;

        DoMove( true );
        DoRotate( true ); 
    }

    #endregion

    #region Protected functions

    /// <summary>
    /// Refuses when already moving or when there is nothing to move. A negative loopCount with a
    /// looping type means endless, run by MoveRoutine; otherwise one tween goes from the current
    /// body position to it plus movePosition. So each finished finite activation travels another
    /// movePosition: two hits with moveAmount 3 upward end six tiles up. The flag is set on both
    /// paths.
    /// </summary>
    protected void DoMove( bool playSound = false )
    {
        // Do nothing if we are already activated
        if ( _moveActivated || moveType == PlatformMoveType.NONE || moveAmount == 0 )
            return;

        // Play sound
        if ( playSound )
            sounds.PlaySound( "platform_start" );

        // Are we doing an infinite platform?
        if ( moveSettings.loopCount < 0 && moveSettings.loopType != GoKitLite.LoopType.None )
        {
            // Start a coroutine do it.
            StartCoroutine( MoveRoutine() );
        }
        else
        {
            // Not infinite - GoKit is all we need!
            _moveReference = moveSettings.PhysicsPositionTo( _rigidbody, _rigidbody.position + movePosition, OnFinishMove );
        }

        // Flag as activated so we don't do it again
        _moveActivated = true;
    }

    /// <summary>
    /// Same gating as DoMove but tests only rotateAmount; the finite tween aims for euler (0, 0,
    /// rotateAmount) and reports to OnFinishRotate.
    /// </summary>
    protected void DoRotate( bool playSound = false )
    {
        // Do nothing if we are already activated
        if ( _rotateActivated || rotateAmount == 0 )
            return;

        // Play sound
        if ( playSound )
            sounds.PlaySound( "platform_rotate" );

        // Are we doing an infinite rotation?
        if ( rotateSettings.loopCount < 0 && rotateSettings.loopType != GoKitLite.LoopType.None )
        {
            // Start a coroutine do it.
            StartCoroutine( RotateRoutine() );
        }
        else
        {
            // Not infinite - GoKit is all we need!
            _rotateReference = rotateSettings.PhysicsRotationTo( _rigidbody, new Vector3( 0, 0, rotateAmount ), OnFinishRotate );
        }

        // Flag as activated so we don't do it again
        _rotateActivated = true;
    }

    /// <summary>
    /// Tween callback that plays the stop sound and frees DoMove for the next activation;
    /// OnFinishRotate does the same for turns.
    /// </summary>
    protected void OnFinishMove()
    {
        sounds.PlaySound( "platform_stop" );
        _moveActivated = false;
    }

    protected void OnFinishRotate()
    {
        sounds.PlaySound( "platform_rotate_stop" );
        _rotateActivated = false;
    }

    /// <summary>
    /// Lays width pieces one unit apart: a left piece, width-2 random fills, then a right piece.
    /// The first x is -((width-1)/2) - offset, which puts tile index (width-1)/2 + offset at x 0.
    /// That index is rotatePoint, so any rotator piece sits on the pivot: width 4 with offset 1
    /// gives x -2..1, rotator at index 2. With no rotation rotatePoint is -1 and matches no tile.
    /// </summary>
    protected Mesh GenerateMesh()
    {
        // What point do we have to put a rotator?
        int     rotatePoint = ( rotateAmount != 0 ) ? ( ( _width - 1 ) / 2 ) + _offset : -1;

        int     fillCount = _width - 2;

        Vector3 position = new Vector3(
                                 -( ( _width - 1 ) / 2 ) - _offset,
                                 0.0f,
                                 0.0f
                             );

        // Now generate meshes for every part of the tile
        CombineInstance[]   combine = new CombineInstance[_width];

        // Put a left tile on our left
        combine[0] = new CombineInstance()
        {
            mesh = ( rotatePoint == 0 ) ? leftRotatorMesh : leftMesh,
            transform = Matrix4x4.TRS( position, Quaternion.identity, Vector3.one ),
            subMeshIndex = 0
        };

        // Fill inbetween
        for ( int i = 0; i < fillCount; ++i )
        {
            position.x += 1.0f;

            // Fills take slots 1 to width-2, leaving slot 0 and the last slot for the ends.
            int     posi = i + 1;

            combine[posi] = new CombineInstance()
            {
                mesh = posi == rotatePoint ? middleRotatorMesh : fillMeshes[Random.Range( 0, fillMeshes.Length )],
                transform = Matrix4x4.TRS( position, Quaternion.identity, Vector3.one ),
                subMeshIndex = 0
            };
        }

        // Put a right tile at the right end
        position.x += 1.0f;

        combine[combine.Length - 1] = new CombineInstance()
        {
            mesh = ( rotatePoint == ( _width - 1 ) ) ? rightRotatorMesh : rightMesh,
            transform = Matrix4x4.TRS( position, Quaternion.identity, Vector3.one ),
            subMeshIndex = 0
        };

        // Generate the mesh
        Mesh    mesh = new Mesh();
        mesh.CombineMeshes( combine );
        return mesh;
    }

    /// <summary>
    /// Builds rails on a new object named platform_rails at the platform's start, with no parent
    /// set, so the rails stay put while the platform moves. Its local x is turned to the travel
    /// axis, so track pieces only ever step along x.
    /// </summary>
    protected void GenerateTrack()
    {
        // Do we have a mesh to generate?
        if ( moveType == PlatformMoveType.NONE || moveAmount == 0 )
            return;

        Transform      tr = transform;

        // Create a gameobject to store the platform's track
        Transform      rr = new GameObject( "platform_rails" ).transform;
        rr.position = tr.position;
        rr.right = moveType == PlatformMoveType.HORIZONTAL ? Vector3.right : Vector3.up;


        // Create a meshrenderer for the track
        MeshRenderer    renderer = rr.gameObject.AddComponent<MeshRenderer>();
        renderer.sharedMaterial = material;


        // We don't need special handling for vertical rotating platforms.

        // Do we have to generate a rotating mesh?
        if ( rotateAmount != 0 )
        {
            // We don't need any special treatment here!
            MeshFilter      filter = rr.gameObject.AddComponent<MeshFilter>();
            // rr sits at tr.position, so this point maps to local zero and the single track runs
            // |moveAmount| steps from the pivot.
            filter.sharedMesh = GenerateTrackMesh( rr.InverseTransformPoint( tr.position ), Mathf.Abs( moveAmount ), Mathf.Sign( (float)moveAmount ) );
            return;
        }

        // The strip's two end tiles, by the same first-tile formula as GenerateMesh: width 4 with
        // offset 0 gives local x -1 and 2.
        Vector3       start = tr.TransformPoint( new Vector3( -( ( _width - 1 ) / 2 ) - offset, 0.0f, 0.0f ) );
        Vector3       end = tr.TransformPoint( new Vector3( ( _width / 2 ) - offset, 0.0f, 0.0f ) );
        Vector3       localStart = rr.InverseTransformPoint( start );
        Vector3       localEnd = rr.InverseTransformPoint( end );
        localStart.z = 8.75f;
        localEnd.z = 8.75f;


        // If we are within 1 on the Y axis, we can have one track (set this part back a bit)
        if ( Mathf.Abs( localStart.y - localEnd.y ) < 1.0f )
        {
            // Both ends share one rail line when the strip runs along the travel axis. Drawing
            // starts from the end that trails the motion: horizontally localStart.x - localEnd.x
            // is negative, so a positive moveAmount starts at localStart and a negative one at
            // localEnd.
            Vector3        startDraw = ( Mathf.Sign( localStart.x - localEnd.x ) != Mathf.Sign( moveAmount ) ) ? localStart : localEnd;

            MeshFilter      filter = rr.gameObject.AddComponent<MeshFilter>();
            // Covers the strip's own width-1 plus the travel: width 4 moving 3 needs 6 steps, 7
            // pieces from x -1 to 5.
            filter.sharedMesh = GenerateTrackMesh( startDraw, Mathf.Abs( moveAmount ) + _width - 1, Mathf.Sign( moveAmount ) );
            return;
        }

        // We need to generate two tracks
        CombineInstance cfirst;
        // Here the strip lies across the travel axis, so each end gets its own track of
        // |moveAmount| steps.
        cfirst = new CombineInstance();
        cfirst.mesh = GenerateTrackMesh( localStart, Mathf.Abs( moveAmount ), Mathf.Sign( moveAmount ) );
        // Identity, since both track meshes already hold rail-local positions.
        cfirst.transform = Matrix4x4.identity;
        cfirst.subMeshIndex = 0;

        CombineInstance csecond;
        csecond = new CombineInstance();
        csecond.mesh = GenerateTrackMesh( localEnd, Mathf.Abs( moveAmount ), Mathf.Sign( moveAmount ) );
        csecond.transform = Matrix4x4.identity;
        csecond.subMeshIndex = 0;

        CombineInstance[] v = { cfirst, csecond };

        Mesh    finalMesh = new Mesh();
        finalMesh.CombineMeshes( v );

        MeshFilter      filter2 = rr.gameObject.AddComponent<MeshFilter>();
        filter2.sharedMesh = finalMesh;
    }
    
    /// <summary>
    /// Makes distance+1 pieces one unit apart from start along local x in direction dir: an end
    /// cap, distance-1 middles, then the other cap. Caps swap with dir so leftTrackMesh stays at
    /// the lower x; distance 3 with dir -1 puts rightTrackMesh at start.x and leftTrackMesh at
    /// start.x-3.
    /// </summary>
    protected Mesh GenerateTrackMesh( Vector3 start, int distance, float dir )
    {
        // Create an array of combine instances
        int                  fillCount = distance - 1;
        CombineInstance[]    combs = new CombineInstance[ distance + 1 ];

        // Add an end
        CombineInstance     first;
        first = new CombineInstance();
        first.mesh = dir > 0.0f ? leftTrackMesh : rightTrackMesh;
        first.transform = Matrix4x4.TRS( start, Quaternion.identity, Vector3.one );
        first.subMeshIndex = 0;
        combs[0] = first;

        // Now generate fill for the middle
        for ( int i = 0; i < fillCount; ++i )
        {
            start.x += dir;

            CombineInstance     mid;
            mid = new CombineInstance();
            mid.mesh = middleTrackMesh;
            mid.transform = Matrix4x4.TRS( start, Quaternion.identity, Vector3.one );
            mid.subMeshIndex = 0;
            combs[i + 1] = mid;
        }

        // Add the other end
        start.x += dir;

        CombineInstance     second;
        second = new CombineInstance();
        second.mesh = dir > 0.0f ? rightTrackMesh : leftTrackMesh;
        second.transform = Matrix4x4.TRS( start, Quaternion.identity, Vector3.one );
        second.subMeshIndex = 0;
        combs[combs.Length - 1] = second;

        // Generate our final track mesh
        Mesh    trackMesh = new Mesh();
        trackMesh.CombineMeshes( combs );

        return trackMesh;
    }

    /// <summary>
    /// Each step advances _moveTime by Time.deltaTime in the current direction, folds it into
    /// 0..duration, eases it to a fraction and places the body that far from _startPosition toward
    /// _startPosition + movePosition. The target is absolute, unlike the finite tween. Phase resets
    /// on start, and the loop never exits; Rewind's StopAllCoroutines ends it.
    /// </summary>
    protected IEnumerator MoveRoutine()
    {
        // Rewind the platform
        _moveTime = 0;
        _moveDirection = 1;

        // Settings are read once, so later edits to moveSettings do not reach a running loop.
        System.Func<float, float, float> easingFunction = moveSettings.easing.function;
        GoKitLite.LoopType loopType = moveSettings.loopType;
        float duration = moveSettings.duration;

        while ( true )
        {
            // A pause set by Rewind is used up first, leaving the body where Rewind put it.
            if ( _movePauseDuration > 0.0f )
            {
                _movePauseDuration -= Time.deltaTime;
            }
            else
            {
                // Update time
                _moveTime += Time.deltaTime * _moveDirection;


                // Keep within bounds
                if ( loopType == GoKitLite.LoopType.Loop )
                {
                    // Loop wraps to the start, always moving forward: duration 2 and time 2.3
                    // gives 0.3.
                    while ( _moveTime > duration )
                        _moveTime -= duration;
                }
                else
                {
                    if ( _moveTime > duration )
                    {
                        // Other loop types bounce: duration 2 and time 2.1 becomes 1.9 heading
                        // back; a time of -0.05 becomes 0.05 heading forward.
                        _moveTime = duration - ( _moveTime - duration );
                        _moveDirection = -_moveDirection;
                    }

                    if ( _moveTime < 0.0f )
                    {
                        _moveTime = -_moveTime;
                        _moveDirection = -_moveDirection;
                    }
                }

                // Calculate our position
                float   v = easingFunction( _moveTime, duration );

                // Set our position
                _rigidbody.MovePosition( VectorUtils.Lerp( _startPosition, _startPosition + movePosition, v ) );
            }


            // Do it all again after a physics update
            yield return new WaitForFixedUpdate();
        }
    }

    /// <summary>
    /// Same stepping and folding as MoveRoutine on _rotateTime, but lerps euler angles from
    /// _startRotation to rotateAmount more about z before making a quaternion, so 360 gives a full
    /// circle instead of no turn.
    /// </summary>
    protected IEnumerator RotateRoutine()
    {
        // Rewind the platform
        _rotateTime = 0;
        _rotateDirection = 1;

        System.Func<float, float, float> easingFunction = rotateSettings.easing.function;
        GoKitLite.LoopType loopType = rotateSettings.loopType;
        float duration = rotateSettings.duration;

        while ( true )
        {
            if ( _rotatePauseDuration > 0.0f )
            {
                _rotatePauseDuration -= Time.deltaTime;
            }
            else
            {
                // Update time
                _rotateTime += Time.deltaTime * _rotateDirection;


                // Keep within bounds
                if ( loopType == GoKitLite.LoopType.Loop )
                {
                    while ( _rotateTime > duration )
                        _rotateTime -= duration;
                }
                else
                {
                    if ( _rotateTime > duration )
                    {
                        _rotateTime = duration - ( _rotateTime - duration );
                        _rotateDirection = -_rotateDirection;
                    }

                    if ( _rotateTime < 0.0f )
                    {
                        _rotateTime = -_rotateTime;
                        _rotateDirection = -_rotateDirection;
                    }
                }

                // Calculate our rotation
                float   v = easingFunction( _rotateTime, duration );

                // Set our rotation
                _rigidbody.MoveRotation( Quaternion.Euler( VectorUtils.Lerp( _startRotation, _startRotation + new Vector3( 0, 0, rotateAmount ), v ) ) );
            }

            // Do it all again after a physics update
            yield return new WaitForFixedUpdate();
        }
    }

    #endregion
}
