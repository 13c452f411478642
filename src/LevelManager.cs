/*
 * Runs one level of a turn-based shooter in Unity. It builds the grid, firing path, goals, HUD,
 * zombies and physics objects from level data, then drives each turn. A shot goes FireBullet →
 * CheckEndOfTurn → OnFireFinished → DoSpawn, which either spawns in place or moves to the next
 * area, whose camera animation and counter collection both report to OnFinishMove. Both routes end
 * in OnCollectCounters → OnCountGoals → PrepareNextTurn, which gives control back and allows one
 * Rewind to the state saved when the shot was fired. When the last area is spent, DoFinishGame
 * either wins, offers a continue or loses, and FinishGame and LogLevelEvent record the result.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Most properties below forward to the level data in _data, and nearly every field is created in
/// Initialize, so turn methods and the Unity callbacks that read them rely on Initialize having run
/// first.
/// </summary>
public class LevelManager : MonoBehaviour {
	/// <summary>
	/// Shots granted by a continue. Continue caps this at totalShots, but DoFinishGame assigns it
	/// directly while preparing the continue.
	/// </summary>
	public const int CONTINUE_SHOTS = 2;

	/// <summary>
	/// Static so it can be read without a manager reference. It is cleared in Initialize, set once
	/// by OnCollectCounters when every goal is complete while shots remain, and restored by Rewind
	/// from the value saved at the start of the turn.
	/// </summary>
	public static bool rampage { get; protected set; }

	public Grid grid {
		get { return _data.grid; }
		set { _data.grid = value; }
	}

	public LevelSpawnManager spawnManager { get { return _data.spawnManager; } }
	public ZombieGoal[] zombieGoals { get { return _data.spawnManager.zombieGoals; } }
	public LevelGoal[] levelGoals { get { return _data.levelGoals; } set { _data.levelGoals = value; } }
	public PlayerPath path { get { return _data.path; } set { _data.path = value; } }
	public LevelDifficultySettings difficultySettings {
		get { return _data.spawnManager.difficultySettings; }
		set { _data.spawnManager.difficultySettings = value; }
	}

	public float difficultyModifier {
		get { return _data.spawnManager.difficultyModifier; }
		set { _data.spawnManager.difficultyModifier = value; }
	}

	/// <summary>
	/// The settings are read from LevelItemSettings.settings the first time this property is used
	/// and then kept in _itemSettings.
	/// </summary>
	public LevelItemSettings itemSettings {
		get {
			if (!_itemSettings)
				_itemSettings = LevelItemSettings.settings;
			return _itemSettings;
		}
	}

	/// <summary>
	/// Uses the level's own character when the data names one, otherwise the default character
	/// named in the item settings.
	/// </summary>
	public Character characterPrefab {
		get {
			if (_data.character != null)
				return _data.character;
			return Character.LoadCharacter( itemSettings.defaultCharacter );
		}
	}

	/// <summary>
	/// When the level data has no theme, every read calls ThemeSettings.LoadSettings with the
	/// default theme from the item settings; Initialize and DoInitialize read this property many
	/// times.
	/// </summary>
	public ThemeSettings themeSettings {
		get {
			if( _data.themeSettings != null )
				return _data.themeSettings;
			return ThemeSettings.LoadSettings( itemSettings.defaultThemeSettings );
		}
	}

	public bool disableExplosionPowerup { get { return _data.disableExplosionPowerup; } }
	public bool tutorialExplosionPowerup { get { return _data.tutorialExplosionPowerup; } }
	public bool freeContinues { get { return _data.freeContinues; } }
	public bool overrideSingleScreenSettings { get { return _data.overrideSingleScreenSettings; } }
	public int finalShots { get { return _data.finalShots; } }
	public Character character { get; protected set; }
	public IGoal[] goals { get; protected set; }
	public SelectedPlayerPathPoint[] pathPoints { get; protected set; }
	public SelectablePowerup selectedPowerup { get; protected set; }
	/// <summary>
	/// totalShots is the sum of every path point's shots. shotsRemaining counts down across the
	/// whole level, while currentShots counts down only within the current area and is reset when
	/// the area changes.
	/// </summary>
	public int totalShots { get; protected set; }
	public int currentShots { get; protected set; }
	public int shotsRemaining { get; protected set; }
	public int currentArea { get; protected set; }
	/// <summary>
	/// Snapshot taken in FireBullet before a shot is spent, so Rewind can restore shots, area and
	/// rampage to their values before that shot.
	/// </summary>
	public int lastTurnShots { get; protected set; }
	public int lastTurnRemainingShots { get; protected set; }
	public int lastTurnArea { get; protected set; }
	public bool controlDisabled { get; protected set; }
	public bool turnInProgress { get; protected set; }
	public bool rewindAvailable { get; protected set; }
	public EventSystem eventSystem { get; protected set; }
	/// <summary>
	/// A path with at most one point counts as single-screen unless the level data overrides it. In
	/// that mode goals stay empty and victory means clearing all zombies.
	/// </summary>
	public bool singleScreen { get { return pathPoints.Length <= 1 && !_data.overrideSingleScreenSettings; } }

	[HideInInspector]
	public _TEMP_Hud hud;
	
	protected string _levelName;
	protected int _levelVersion;
	protected int _levelIndex;
	protected int _levelId;
	protected LevelData _data;
	protected LevelItemSettings _itemSettings;

	protected float _startTime;

	/// <summary>
	/// Grid of live zombies indexed by point.x and point.y, sized width by height from the spawn
	/// settings; a cell is cleared on a kill and refilled on a rewind.
	/// </summary>
	protected Zombie[,] _zombies;
	/// <summary>
	/// _orderedZombies holds the live zombies, _killedZombies those killed since the last shot
	/// (revived by Rewind), and _spawnedZombies those spawned since the last shot (removed again by
	/// OnFinishRewind).
	/// </summary>
	protected List<Zombie> _orderedZombies;
	protected GRList<Zombie> _killedZombies;
	protected GRList<Zombie> _spawnedZombies;
	protected GRList<ZombieRagdoll> _zombieRagdolls;
	/// <summary>
	/// One array of spawned items per level goal, in the same order as levelGoals.
	/// </summary>
	protected LevelGoalItem[][] _levelGoalItems;
	/// <summary>
	/// Physics objects grouped by level segment; _currentPhysicsObjects holds the ones in the
	/// active window around the current area.
	/// </summary>
	protected LevelPhysicsObject[][] _physicsObjects;
	protected List<LevelPhysicsObject> _currentPhysicsObjects;
	protected List<IRewindable> _rewindableObjects;

	protected Bullet _pathBullet;

	/// <summary>
	/// Count of zombies recycled for being behind the character; it is passed to the spawn manager
	/// on each spawn.
	/// </summary>
	protected int _reclaimedZombies;
	protected int _killedZombieCount;
	protected bool _lastTurnRampage;

	protected ScreenBounds _screenBounds;
	protected Transform _cameraParent;

	protected ActiveTutorial _currentTutorial;
	protected PowerupBoxSettings _boxSettings;

	protected bool _initialized;
	protected int _continueCount;
	protected int _rewindCount;
	/// <summary>
	/// Counts the two callbacks that must both arrive before OnFinishMove acts after an area
	/// change.
	/// </summary>
	protected int _finishMoveCounter;
	/// <summary>
	/// Set by LogLevelEvent so a level result is logged at most once, whether the level ends
	/// normally or the manager is destroyed mid-level.
	/// </summary>
	protected bool _eventLogged;

	/// <summary>
	/// A second call returns at once because of _initialized. _data must be assigned before any
	/// property that forwards to it is read, the grid must be built before the path is generated,
	/// and the path before goals, shots and the camera, so the order of the steps below matters.
	/// </summary>
	public void Initialize( string n, int v, int levelInd, int levelId, LevelData d, SaveableObject[] objects, int startingArea, bool createGridBorders = false ) {
		if( _initialized )
			return;

		_initialized = true;

		if( _TEMP_Progress.progress != null )
			_TEMP_Progress.progress.onSyncSuccess += OnProgressSynced;

		Input.multiTouchEnabled = true;

		BulletBase.Initialize();

		_levelName = n;
		_levelVersion = v;
		_levelIndex = levelInd;
		_levelId = levelId;
		_data = d;

		// Grid meshes and colliders come first because the path and the physics sections are laid
		// out on this grid.
		grid.CreateMeshSections( themeSettings.collection, spawnManager.settings.segmentWidth );
		grid.GenerateColliders(0, createGridBorders);

		pathPoints = path.GeneratePath( themeSettings.firePoint, themeSettings.blockade, finalShots );

		// Goals are zombie goals followed by level goals, so index zombieGoals.Length is the first
		// level goal. Single-screen levels get none.
		if( !singleScreen ) {
			goals = new IGoal[ zombieGoals.Length + levelGoals.Length ];
			for( int i = 0; i < zombieGoals.Length; i++ )
				goals[i] = zombieGoals[i];
			for( int i = 0; i < levelGoals.Length; i++ )
				goals[i + zombieGoals.Length] = levelGoals[i];
		} else {
			goals = new IGoal[0];
		}

		rampage = false;
		Time.timeScale = 1;

		Explosion.LoadParticle();
		Flame.LoadAssets();

		BloodEffect.LoadParticle();
		BloodMist.LoadParticle();
		BulletSparks.LoadParticle();
		HamburgerDestroyEffect.LoadParticle();

		Explosion.onExplosion += OnExplosion;

		InputManager.Initialize(2);

		spawnManager.LoadWeights(_levelName, themeSettings.spawnMarker);

		GameObject eventSystemObject = new GameObject("EventSystem");
		eventSystem = eventSystemObject.AddComponent<EventSystem>();
		eventSystemObject.AddComponent<StandaloneInputModule>();
		eventSystemObject.AddComponent<TouchInputModule>();

		// Only levels with a non-negative index are recorded as started; DoFinishGame likewise
		// skips the continue prompt for negative indices.
		if( _levelIndex >= 0 )
			_TEMP_Progress.StartLevel( Application.loadedLevel );

		// Without grid borders, a one-unit-thick block collider spanning the full width plus 2 is
		// placed just above the playfield. Example: physicalHeight 10 puts its centre at y = 5.5.
		if( !createGridBorders ) {
			BlockColliderData blockData = new BlockColliderData();
			blockData.position = new Vector3( 0, spawnManager.settings.physicalHeight * 0.5f + 0.5f, 0 );
			blockData.scale = new Vector3( spawnManager.settings.physicalWidth + 2, 1, 10.0f );
			grid.CreateBlockCollider( blockData, 0 );
		}
		
		_data.destructibleGrid.Initialize( itemSettings.destructibleBlockPrefab, themeSettings.destructibleCollection, themeSettings.destructibleCollectionDestroyed );

		_boxSettings = null;
		if( _boxSettings != null ) {
			_boxSettings.manager = this;
			pathPoints[pathPoints.Length - 1].shots += _boxSettings.extraTurns;
		}

		currentArea = startingArea;

		// Example: three path points with 4, 3 and 5 shots give totalShots 12.
		totalShots = 0;
		for( int i = 0; i < pathPoints.Length; i++ )
			totalShots += pathPoints[i].shots;

		shotsRemaining = totalShots;

		hud.goals.Initialize( goals, hud.stars, hud.points, OnCollectPoints );

		if( !singleScreen )
			hud.points.Initialize( zombieGoals, levelGoals, Camera.main );
		else
			hud.points.Initialize( new ZombieGoal[0], new LevelGoal[0], Camera.main );
		
		hud.Initialize( this, goals, totalShots );

		// Sum of all goal targets, used as the base for the star thresholds; it is 0 on
		// single-screen levels because goals is empty.
		int totalNeeded = 0;
		for( int i = 0; i < goals.Length; i++ )
			totalNeeded += goals[i].amountNeeded;

		// A threshold below 1.0 in the level data (unset) means "use the default": three stars then
		// need 125% of the goal total, and two stars fall halfway between 100% and the three-star
		// mark. Example: with both values unset and 40 needed, two stars need 45 and three stars
		// need 50.
		float threeStarPercent = ( _data.threeStarPercent >= 1.0f ) ? _data.threeStarPercent : 1.25f;
		float twoStarPercent = ( _data.twoStarPercent >= 1.0f ) ? _data.twoStarPercent : Mathf.Lerp( 1.0f, threeStarPercent, .5f );
															
		hud.stars.Initialize( totalNeeded, Mathf.RoundToInt( twoStarPercent * totalNeeded ), Mathf.RoundToInt( threeStarPercent * totalNeeded ) );

		_zombies = new Zombie[ spawnManager.settings.width, spawnManager.settings.height ];
		_orderedZombies = new List<Zombie>( 40 );
		_killedZombies = new GRList<Zombie>( 40 );
		_spawnedZombies = new GRList<Zombie>( 40 );
		_zombieRagdolls = new GRList<ZombieRagdoll>( 40 );

		if( SZ3QualitySettings.renderBakedShadows )
			GenerateShadows();
		if( SZ3QualitySettings.renderCastShadows )
			GenerateCastShadowMesh();

		// One saveable object can add up to three entries to _rewindableObjects (as physics
		// object, RewindableObject and RewindableSaveableObject); only physics objects also go to
		// tempObjects for sectioning.
		List<LevelPhysicsObject> tempObjects = new List<LevelPhysicsObject>( objects.Length );
		_rewindableObjects = new List<IRewindable>( objects.Length );
		for( int i = 0; i < objects.Length; i++ ) {
			LevelPhysicsObject tempPhysObj = objects[i].GetComponent<LevelPhysicsObject>();
			if( tempPhysObj != null ) {
				tempObjects.Add( tempPhysObj );
				_rewindableObjects.Add( tempPhysObj );
			}
			RewindableObject tempRewindObj = objects[i].GetComponent<RewindableObject>();
			if( tempRewindObj != null )
				_rewindableObjects.Add( tempRewindObj );

			RewindableSaveableObject saveableRewindObj = objects[i].GetComponent<RewindableSaveableObject>();
			if( saveableRewindObj != null )
			_rewindableObjects.Add( saveableRewindObj );
		}

		// Each zombie spawn gets a collection spawner linked to the zombie goals so spawns can
		// serve those goals.
		for( int i = 0; i < spawnManager.zombieSpawns.Length; i++ )
			spawnManager.zombieSpawns[i].CreateCollectionSpawner( zombieGoals );

		_levelGoalItems = new LevelGoalItem[levelGoals.Length][];
		for( int i = 0; i < levelGoals.Length; i++ )
			_levelGoalItems[i] = levelGoals[i].settings.SpawnItems( this, levelGoals[i] );

		// DoInitialize places the character, frames the camera and spawns the first zombies; it
		// must follow the pathPoints and zombie array setup above.
		DoInitialize( startingArea );
		// X of the centre of segment 0. Example: width 30, segmentWidth 10, scale 1 gives -15 + 5
		// = -10, so sections are centred at -10, 0 and 10, each 10 wide.
		Vector3 firstSectionPosition = new Vector3( -spawnManager.settings.width * spawnManager.settings.scale * 0.5f + spawnManager.settings.segmentWidth * spawnManager.settings.scale * 0.5f, 0, 0 );
		Vector3 sectionSize = new Vector3( spawnManager.settings.segmentWidth * spawnManager.settings.scale, spawnManager.settings.height * spawnManager.settings.scale, 1 );
		_physicsObjects = new LevelPhysicsObject[spawnManager.settings.segments][];
		for( int i = 0; i < _physicsObjects.Length; i++ ) {
			Bounds thisBounds = new Bounds( firstSectionPosition + new Vector3( i * sectionSize.x, 0, 0 ), sectionSize );
			List<LevelPhysicsObject> sectionObjects = new List<LevelPhysicsObject>(10);
			// Each object goes to the first section whose bounds its renderer intersects and is
			// removed from tempObjects so it is never in two sections; j only advances when
			// nothing is removed. Objects that intersect no section stay out of every section.
			int j = 0;
			while( j < tempObjects.Count ) {
				Bounds itemBounds = tempObjects[j].itemRenderer.bounds;
				if( thisBounds.Intersects( itemBounds ) ) {
					sectionObjects.Add( tempObjects[j] );
					tempObjects.RemoveAt( j );
				} else {
					j++;
				}
			}
			_physicsObjects[i] = sectionObjects.ToArray();
		}

		_currentPhysicsObjects = new List<LevelPhysicsObject>(30);

		// Sections startingArea through startingArea + 2 form the active window; objects outside
		// it are switched off unless marked dontDeactivate. DoSpawn and OnFinishRewind later slide
		// this window by one section.
		int maxIndex = startingArea + 3;
		for( int i = 0; i < _physicsObjects.Length; i++ ) {
			for( int j = 0; j < _physicsObjects[i].Length; j++ ) {
				if( i >= startingArea && i < maxIndex )
					_currentPhysicsObjects.Add( _physicsObjects[i][j] );
				else if ( !_physicsObjects[i][j].dontDeactivate )
					_physicsObjects[i][j].gameObject.SetActive( false );

				// Every object is initialized, including the deactivated ones, so they are ready
				// when the window reaches them.
				if( !singleScreen )
					_physicsObjects[i][j].Initialize( hud.points, zombieGoals );
				else
					_physicsObjects[i][j].Initialize( hud.points, new ZombieGoal[0] );
			}
		}
	}
	
	/// <summary>
	/// The character stands half a cell below the first firing point. The camera is framed on the
	/// current area, the first three sections of zombies are spawned and finalized, and the goal
	/// introduction runs, whose callback OnLevelIntroduced shows the HUD and starts the character.
	/// </summary>
	protected void DoInitialize( int startingArea ) {
		character = Instantiate( characterPrefab );
		LevelBaseSettings settings = spawnManager.settings;
		Vector3 firingPoint = pathPoints[0].position;
		character.transform.position = firingPoint - new Vector3( 0, 0.5f * settings.scale );

		character.SetManager( this );

		Camera cam = Camera.main;
		
		Transform trans = new GameObject("cameraParent").transform;
		_screenBounds = new ScreenBounds( spawnManager.settings, 15 );
		_screenBounds.FrameCamera( pathPoints[currentArea].gridIndex, cam, trans );
		
		Vector3 firstSectionMin = cam.WorldToScreenPoint( _screenBounds.bounds.min );
		Vector3 firstSectionMax = cam.WorldToScreenPoint( _screenBounds.bounds.max );
		firstSectionMin.z = -0.5f;
		firstSectionMax.z = 0.5f;
		Bounds cameraPlaneBounds = new Bounds();
		cameraPlaneBounds.SetMinMax( firstSectionMin, firstSectionMax );
		
		_cameraParent = trans;
		cam.gameObject.AddComponent<CameraSpring>();
		cam.gameObject.AddComponent<CameraShake>();
		cam.gameObject.AddComponent<CameraScreenFlash>();
		cam.gameObject.AddComponent<CameraClamp>();
		
		GameObject backgroundObj = new GameObject("_background");
		backgroundObj.AddComponent<Background>().Create( cam, themeSettings.GetBackgroundMaterial() );
		if( themeSettings.backgroundParallax != null )
			themeSettings.backgroundParallax.CreateParallaxObject( cam, spawnManager.settings );
		
		// Spawns three sections at once with moved and startTurn set, so every initial zombie is
		// finalized before the first shot.
		SpawnSectionZombies( 3, true, true );
		hud.goalSummary.IntroduceLevel( goals, character, _levelIndex, OnLevelIntroduced );

		_startTime = Time.time;

		currentShots = pathPoints[0].shots;

		_currentTutorial = pathPoints[0].GetActiveTutorial( this );

		// When the theme has no decorations the method returns here, so the ambient audio and
		// shader warm-up below run only for themes that define decorations.
		if( themeSettings.decorations == null )
			return;
		for( int i = 0; i < themeSettings.decorations.Length; ++i )
			themeSettings.decorations[i].CreateData( this );

		CameraBreathe.multiplier = 0;

		AudioSource ambientAudio = gameObject.AddComponent<AudioSource>();
		ambientAudio.loop = true;
		ambientAudio.clip = themeSettings.ambientLoop;
		// The music preference defaults to 1 (on); any other stored value mutes the ambient loop.
		ambientAudio.volume = PlayerPrefs.GetInt( "music", 1 ) == 1 ? themeSettings.ambientLoopVolume : 0f;
		ambientAudio.ignoreListenerVolume = true;
		ambientAudio.Play();

		Shader.WarmupAllShaders();
	}

	/// <summary>
	/// If the scene goes away before a result was logged, FinishGame(true) records it as a quit
	/// without touching the HUD. The particle and asset freeing mirrors the loading in Initialize.
	/// </summary>
	void OnDestroy() {
		if( _TEMP_Progress.progress != null )
			_TEMP_Progress.progress.onSyncSuccess -= OnProgressSynced;

		if( !_eventLogged )
			FinishGame( true );
		Explosion.FreeParticle();
		Flame.FreeAssets();
		BloodEffect.FreeParticle();
		BloodMist.FreeParticle();
		BulletSparks.FreeParticle();
		HamburgerDestroyEffect.FreeParticle();
		SFXManager.StopAll();
		
		Explosion.onExplosion -= OnExplosion;
	}

	// The game scene's start: the scene's HUD, then the level the menu chose. A level that does not
	// load leaves the manager and the HUD idle.
	void Start() {
		hud = FindObjectOfType<_TEMP_Hud>();
		_TEMP_Progress.levelsDirectory.LoadLevel( this, LevelConfig.levelId );
		hud.enabled = enabled = _initialized;
	}

	/// <summary>
	/// A tutorial is dropped once its Update returns true. The selected powerup is updated with the
	/// character's current aim and fire permissions.
	/// </summary>
	void Update() {
		if( _currentTutorial != null && _currentTutorial.Update() )
			_currentTutorial = null;

		if( selectedPowerup != null )
			selectedPowerup.UpdatePowerup( character.allowAiming, character.allowFiring );
	}

	/// <summary>
	/// Highlights are reset and then recomputed every frame: zombie goals clear their highlighted
	/// zombies, then each zombie and goal item updates its highlight and bullet tracking against
	/// the active bullets.
	/// </summary>
	void LateUpdate() {
		for( int i = 0; i < zombieGoals.Length; i++ )
			zombieGoals[i].ResetHighlightedZombies();

		hud.points.UpdateTargetedZombies();
		hud.points.UpdateTargetedGoalItems();

		List<BulletBase> bullets = BulletBase.activeBullets;
		for( int i = 0; i < _orderedZombies.Count; i++ ) {
			_orderedZombies[i].UpdateHighlighted();
			_orderedZombies[i].UpdateBulletPositions( bullets );
		}

		for( int i = 0; i < _levelGoalItems.Length; i++ ) {
			for( int j = 0; j < _levelGoalItems[i].Length; j++ )
				_levelGoalItems[i][j].UpdateHighlighted();
		}

		// Targets are cleared when the character is aiming, or there is no path bullet, or it has
		// left its path, but only when no powerup is selected and the character is not firing.
		if( character.aiming || _pathBullet == null || _pathBullet.offPath ) {
			if( selectedPowerup == null && !character.firing ) {
				hud.points.ClearTargetedZombies();
				hud.points.ClearTargetedGoalItems( _levelGoalItems );
			}
		}

		// Between turns, active physics objects keep handing in points; destroyed ones are
		// skipped.
		if( !turnInProgress ) {
			for( int i = 0; i < _currentPhysicsObjects.Count; i++ ) {
				if( !_currentPhysicsObjects[i] )
					continue;
				_currentPhysicsObjects[i].CollectPoints();
			}
		}

		// The jump scare reacts to a held touch on every level except index 0, and all zombies
		// turn to face the camera.
		if( character.touched && hud.jumpScare && _levelIndex != 0 ) {
			hud.jumpScare.HoldingFire( shotsRemaining );
			for( int i = 0; i < _orderedZombies.Count; ++i )
				_orderedZombies[i].LookDirection( Vector3.back );
		}
	}

	public void SetSpawner( Character s ) {
		character = s;
	}

	public void AddRewindable( IRewindable r ) {
		_rewindableObjects.Add( r );
	}

	/// <summary>
	/// Starts a turn. Shots, area and rampage are saved before the shot is spent so Rewind can
	/// restore them. Example: 5 remaining and 2 in the area are saved as 5 and 2, then become 4 and
	/// 1.
	/// </summary>
	public void FireBullet( Bullet b ) {
		rewindAvailable = false;

		_pathBullet = b;
		controlDisabled = true;
		turnInProgress = true;

		lastTurnArea = currentArea;
		lastTurnRemainingShots = shotsRemaining;
		lastTurnShots = currentShots;
		_lastTurnRampage = rampage;
		spawnManager.StartTurn();

		hud.UseBullet();

		shotsRemaining -= 1;
		currentShots -= 1;

		_data.destructibleGrid.StartTurn();

		// Ragdolls from the previous shot are released and the killed list emptied, so Rewind only
		// revives zombies killed by this shot.
		for( int i = 0; i < _killedZombies.Count; i++ )
			_killedZombies[i].ReleaseRagdoll();
		_killedZombies.Clear();

		for( int i = 0; i < goals.Length; i++ )
			goals[i].StartTurn();

		_spawnedZombies.Clear();

		// Destroyed rewindables are pruned in place; the index advances only when an entry is
		// kept. The same pattern then drops inactive physics objects.
		int j = 0;
		while( j < _rewindableObjects.Count ) {
			if( _rewindableObjects[j].destroyed )
				_rewindableObjects.RemoveAt( j );
			else {
				_rewindableObjects[j].StartTurn();
				j++;
			}
		}

		j = 0;
		while( j < _currentPhysicsObjects.Count ) {
			if( !_currentPhysicsObjects[j].gameObject.activeInHierarchy )
				_currentPhysicsObjects.RemoveAt( j );
			else
				j++;
		}

		LevelBaseSettings settings = spawnManager.settings;
		Vector3 characterPos = character.transform.position;
		// The grid column one cell left of the character (offset -scale in x, +1 in y). Zombies at
		// or right of it start the turn; those behind are recycled, removed and counted in
		// _reclaimedZombies. The loop walks backwards so removals don't skip entries.
		GridPoint characterPoint = GridUtils.PointAtPosition( settings.width, settings.height, characterPos + new Vector3( -settings.scale, 1, 0 ), false, settings.scale );

		int charX = characterPoint.x;

		j = _orderedZombies.Count - 1;
		while( j >= 0 ) {
			if( _orderedZombies[j].point.x >= charX ) {
				_orderedZombies[j].StartTurn();
				j--;
			} else {
				_orderedZombies[j].Recycle();
				_orderedZombies.RemoveAt( j );
				_reclaimedZombies++;
				j--;
			}
		}

		if( pathPoints[currentArea].firingPoint != null )
			pathPoints[currentArea].firingPoint.SetShots( currentShots );
		hud.ShowCounters();

		if( shotsRemaining == 0 )
			hud.menuButtonTween.Hide();

		if( hud.jumpScare )
			hud.jumpScare.ReleaseFire();

		// CheckEndOfTurn waits for the shot to settle and then calls OnFireFinished.
		StartCoroutine( CheckEndOfTurn() );
	}

	/// <summary>
	/// Runs once the shot has settled: turn highlights are reset, turnInProgress is cleared and
	/// spawning starts. More than five kills in the turn makes the character celebrate.
	/// </summary>
	public void OnFireFinished() {
		for( int i = 0; i < zombieGoals.Length; i++ )
			zombieGoals[i].ResetTurn();

		hud.points.ClearTargetedZombies();
		for( int i = 0; i < _orderedZombies.Count; i++ )
			_orderedZombies[i].UpdateHighlighted();

		turnInProgress = false;

		if( _killedZombies.Count > 5 )
			character.Celebrate();
		
		Spawn();
	}

	/// <summary>
	/// Moves the zombie from the grid and the live list to the killed list. Camera shake grows with
	/// kills this turn: the third gives 0.3. On a single-screen level, killing the last zombie
	/// outside a turn ends the game at once.
	/// </summary>
	public void OnKillZombie( Zombie z, int bonus, Vector3 bonusPosition ) {
		hud.points.KillZombie( z, bonus, bonusPosition );
		_zombies[z.point.x, z.point.y] = null;
		_orderedZombies.Remove( z );
		_killedZombies.Add( z );

		_killedZombieCount++;

		CameraShake.Shake( new Vector2( 0.1f * _killedZombies.Count, 0.1f * _killedZombies.Count ), 0.1f, false );

		if( singleScreen && _orderedZombies.Count == 0 && !turnInProgress )
			StartCoroutine( DoFinishGame() );

		StartCoroutine( DoManageRagdolls( z.ragdoll ) );
	}

	/// <summary>
	/// Waits one frame, drops destroyed entries, then fades out the oldest active ragdolls so that
	/// with the new one at most zombieRagdollLimit stay active. Example: limit 5 and 6 active gives
	/// count 6 - 4 = 2, so two are faded, leaving four plus the new one.
	/// </summary>
	protected IEnumerator DoManageRagdolls( ZombieRagdoll ragdoll )
	{
		yield return null;
		
		int count = 0;
		int i = 0;
		while( i < _zombieRagdolls.Count ) {
			if( _zombieRagdolls[i] == null )
				_zombieRagdolls.RemoveAt( i );
			else {
				if( _zombieRagdolls[i].gameObject.activeSelf )
					count++;
				i++;
			}
		}

		count -= (SZ3QualitySettings.zombieRagdollLimit - 1);
		for( i = 0; i < _zombieRagdolls.Count; i++ ) {
			if( count <= 0 )
				break;

			if( !_zombieRagdolls[i].gameObject.activeSelf )
				continue;
			_zombieRagdolls[i].FadeOut();
			count--;
		}

		_zombieRagdolls.Add( ragdoll );
	}

	public void OnCollectPoints() {
		hud.stars.UpdatePoints( goals );
	}
	
	/// <summary>
	/// Callback from the continue prompt. It undoes the pause set by DoFinishGame, grants
	/// CONTINUE_SHOTS (at most totalShots) and finalizes the zombies spawned for the continue.
	/// </summary>
	public void Continue() {
		Time.timeScale = 1.0f;

		currentShots = Mathf.Min( CONTINUE_SHOTS, totalShots );
		shotsRemaining = Mathf.Min( CONTINUE_SHOTS, totalShots );

		if( pathPoints[currentArea].firingPoint != null )
			pathPoints[currentArea].firingPoint.SetShots( currentShots );

		PrepareNextTurn();
		hud.shotCounter.SetShots( shotsRemaining );
		hud.ShowHUD();
		_continueCount++;

		for( int i = 0; i < _orderedZombies.Count; i++ )
			_orderedZombies[i].FinalizeSpawn();

		// Progress is total goal count over total needed. fooSettings joins every path point's
		// pointIndex into one number, e.g. indices 1, 0, 2 give "102" and then 102.
		float accrued = 0;
		float needed = 0;
		for( int i = 0; i < goals.Length; i++ ) {
			accrued += goals[i].count;
			needed += goals[i].amountNeeded;
		}

		float progress = accrued / needed;
		System.Text.StringBuilder fooSettings = new System.Text.StringBuilder( pathPoints.Length );
		for( int i = 0; i < pathPoints.Length; i++ )
			fooSettings.Append( pathPoints[i].pointIndex );

		ulong fooSettingsHash = ulong.Parse( fooSettings.ToString() );
		SZ3Analytics.ContinueEvent( _levelIndex + 1, progress, !_TEMP_Progress.progress.unlockedContinue, fooSettingsHash );

		hud.menuButtonTween.Show();

		_TEMP_Progress.progress.UseContinue();
	}
	
	/// <summary>
	/// Adds to both the area and the level total and updates the firing point and the HUD counter.
	/// </summary>
	public void AddShots( int shots ) {
		currentShots += shots;
		shotsRemaining += shots;

		if( pathPoints[currentArea].firingPoint != null )
			pathPoints[currentArea].firingPoint.SetShots( currentShots );

		hud.shotCounter.SetShots( shotsRemaining );
	}

	public void SelectPowerup( SelectablePowerup p ) {
		selectedPowerup = p;
	}

	public void DeselectPowerup() {
		selectedPowerup = null;
	}

	public void UsePowerup() {
	}

	/// <summary>
	/// Allowed once per turn: PrepareNextTurn sets rewindAvailable and this and FireBullet clear
	/// it. StopAllCoroutines halts any pending CheckEndOfTurn, DoSpawn or ragdoll handling, so no
	/// turn-end logic runs on the restored state.
	/// </summary>
	public void Rewind() {
		if( !rewindAvailable )
			return;
		rewindAvailable = false;

		_rewindCount++;

		StopAllCoroutines();

		currentShots = lastTurnShots;
		shotsRemaining = lastTurnRemainingShots;
		hud.shotCounter.SetShots( shotsRemaining );

		spawnManager.Rewind();
		_data.destructibleGrid.Rewind();

		for( int i = 0; i < _orderedZombies.Count; i++ )
			_orderedZombies[i].Rewind();

		// Each killed zombie is revived into its old cell. If a zombie spawned during the turn
		// holds that cell, it plays its reverse spawn before the cell is overwritten.
		// OnFinishRewind later recycles those spawned zombies.
		for( int i = 0; i < _killedZombies.Count; i++ ) {
			var z = _killedZombies[i];
			z.Revive();
			if( _zombies[z.point.x, z.point.y] != null )
				_zombies[z.point.x, z.point.y].PlayReverseSpawn();
			_zombies[z.point.x, z.point.y] = z;
			_orderedZombies.Add( z );
		}
		_killedZombies.Clear();

		for( int i = 0; i < _rewindableObjects.Count; i++ )
			_rewindableObjects[i].Rewind();

		for( int i = 0; i < goals.Length; i++ )
			goals[i].Rewind();
		hud.goals.Refresh();

		// The HUD goals are reverted only when the rewound shot actually started a rampage.
		if( rampage != _lastTurnRampage ) {
			rampage = _lastTurnRampage;
			hud.RevertGoals();
		}

		_screenBounds.collidersActive = false;
		controlDisabled = true;

		float accrued = 0;
		float needed = 0;
		for( int i = 0; i < goals.Length; i++ ) {
			accrued += goals[i].count;
			needed += goals[i].amountNeeded;
		}

		float progress = accrued / needed;

		// The last argument packs area and point as area * 10 + pointIndex, e.g. area 2 at point 3
		// gives 23.
		SZ3Analytics.RewindEvent( _levelIndex + 1, currentArea, progress, _TEMP_Progress.progress.unlockedRewind, currentArea * 10 + pathPoints[currentArea].pointIndex );
		_TEMP_Progress.progress.UseRewind();

		SFXManager.PlaySound( "rewind", false, 0.0f, 1.0f, 0f, true );

		// Within the same area the rewind finishes at once. Otherwise the character walks back,
		// and the camera animation calls OnFinishRewind when it ends.
		if( currentArea == lastTurnArea ) {
			OnFinishRewind();
		} else {
			for( int i = 0; i < _levelGoalItems.Length; i++ ) {
				for( int j = 0; j < _levelGoalItems[i].Length; j++ )
					_levelGoalItems[i][j].showPoints = false;
			}

			float pos = character.Move( pathPoints[lastTurnArea].movePoints, null, true );
			_screenBounds.AnimateToFiringPoint( _cameraParent, pathPoints[lastTurnArea].gridIndex, pos + 0.5f, GoKitLiteEasing.Quadratic.EaseOut, OnFinishRewind );
			GoKitLite.instance.customAction( _cameraParent, pos+0.5f, DoChangeBreatheMultiplier, 0, GoKitLiteEasing.Quadratic.EaseInOut );
		}
	}

	/// <summary>
	/// Gathers the grid indices of the current and next two path points, using int.MaxValue past
	/// the end of the path, plus goal progress with each goal's count capped at its need. Example:
	/// 12 of 10 and 3 of 8 give accrued 13.
	/// </summary>
	protected void SpawnSectionZombies( int count, bool moved, bool startTurn = true ) {
		int firingIndex = int.MaxValue, nextIndex = int.MaxValue, afterNextIndex = int.MaxValue;
		if( currentArea < pathPoints.Length )
			firingIndex = pathPoints[currentArea].gridIndex;
		if( currentArea + 1 < pathPoints.Length )
			nextIndex = pathPoints[currentArea + 1].gridIndex;
		if( currentArea + 2 < pathPoints.Length )
			afterNextIndex = pathPoints[currentArea + 2].gridIndex;

		float accrued = 0;
		float needed = 0;
		for( int i = 0; i < zombieGoals.Length; i++ ) {
			accrued += Mathf.Min( zombieGoals[i].count, zombieGoals[i].needed );
			needed += zombieGoals[i].needed;
		}

		spawnManager.SpawnSectionZombies( count, moved, _reclaimedZombies, shotsRemaining, accrued, firingIndex, nextIndex, afterNextIndex, _spawnedZombies, _zombies );
		
		// Every zombie in _spawnedZombies gets the kill callback and joins the live list; with
		// startTurn set, all live zombies are then finalized.
		for( int i = 0; i < _spawnedZombies.Count; i++ ) {
			_spawnedZombies[i].onKilled = OnKillZombie;
			_orderedZombies.Add( _spawnedZombies[i] );
		}

		if( startTurn ) {
			for( int i = 0; i < _orderedZombies.Count; i++ )
				_orderedZombies[i].FinalizeSpawn();
		}
	}
	
	/// <summary>
	/// Waits one second, then adds the duration returned by character.Move (except in the last
	/// area) to the earliest settle time. It then polls each frame until a whole pass finds nothing
	/// in motion twice in a row, 0.1 s apart, or 12 s have passed.
	/// </summary>
	protected IEnumerator CheckEndOfTurn() {
		yield return new WaitForSeconds( 1.0f );
		float time = Time.time;
		if( currentArea < pathPoints.Length - 1 )
			time += character.Move( pathPoints[currentArea].movePoints, null, false );
		
		float forced = Time.time + 12.0f;
		bool wait;
		bool settled = false;

		while( Time.time < forced ) {
			yield return 0;

			if( Time.time < time ) {
				settled = false;
				continue;
			}

			wait = false;

			if( BulletBase.bulletsActive ) {
				settled = false;
				continue;
			}

			if( Flame.activeFlames > 0 ) {
				settled = false;
				continue;
			}

			if( hud.points.activePoints > 0 ) {
				settled = false;
				continue;
			}

			int i = 0;
			// Destroyed objects are pruned, inactive ones skipped, and the scan stops at the first
			// moving object.
			while( i < _currentPhysicsObjects.Count ) {
				if( !_currentPhysicsObjects[i] )
					_currentPhysicsObjects.RemoveAt( i );
				else if( !_currentPhysicsObjects[i].gameObject.activeInHierarchy )
					i++;
				else {
					if( _currentPhysicsObjects[i].moving ) {
						wait = true;
						break;
					}
					i++;
				}
			}

			if( wait ) {
				settled = false;
				continue;
			}

			// Points are collected only once all objects are still; any bonus points that produces
			// keep the turn open.
			for( i = 0; i < _currentPhysicsObjects.Count; i++ )
				_currentPhysicsObjects[i].CollectPoints();

			if( hud.points.activeBonusPoints > 0 ) {
				settled = false;
				continue;
			}

			if( settled )
				break;

			settled = true;
			yield return new WaitForSeconds(0.1f);
		}

		// A timeout only logs a warning; the turn still ends normally.
		if( forced <= Time.time )
			Debug.LogWarning( "timed out" );
		OnFireFinished();
	}

	protected void Spawn() {
		StartCoroutine( DoSpawn( 1.1f ) );
	}

	/// <summary>
	/// Three outcomes: shots left in this area (and a single-screen level not yet cleared) spawn
	/// one section in place; the last area with no shots left collects counters then finishes the
	/// game; otherwise the level moves on to the next area.
	/// </summary>
	protected IEnumerator DoSpawn( float wait ) {
		bool finished = singleScreen && _orderedZombies.Count == 0;
		if( currentShots > 0 && !finished ) {
			yield return new WaitForSeconds( wait );
			SpawnSectionZombies( 1, false );
			CollectCounters();

			yield break;
		} else if( currentArea + 1 == spawnManager.settings.areas ) {
			hud.CollectCounters(delegate {
				StartCoroutine( DoFinishGame() );
			}, true);
			yield break;
		}

		yield return new WaitForSeconds( wait );

		_screenBounds.collidersActive = false;

		// Moving on: the area advances, its shot allotment replaces currentShots while
		// shotsRemaining carries on, and section currentArea + 2 is switched on so the active
		// window slides forward by one.
		currentArea++;

		SpawnSectionZombies( 1, true );

		currentShots = pathPoints[currentArea].shots;
		_currentTutorial = pathPoints[currentArea].GetActiveTutorial( this );

		int spawnIndex = currentArea + 2;
		if( spawnIndex < _physicsObjects.Length ) {
			for( int i = 0; i < _physicsObjects[spawnIndex].Length; i++ ) {
				LevelPhysicsObject obj = _physicsObjects[spawnIndex][i];
				if( obj == null )
					continue;
				obj.gameObject.SetActive( true );
				_currentPhysicsObjects.Add( obj );
			}
		}

		// Waits five frames before starting the move so the newly activated objects and spawned
		// zombies are in place.
		for( int i = 0; i < 5; i++ ) {
			yield return null;
		}

		float pos = 0;

		// Both the counter collection and the camera animation call OnFinishMove, which acts only
		// on the second call.
		_finishMoveCounter = 0;
		hud.CollectCounters( OnFinishMove );

		_screenBounds.AnimateToFiringPoint( _cameraParent, pathPoints[currentArea].gridIndex, pos + 0.5f, GoKitLiteEasing.Back.EaseOut, OnFinishMove );
		GoKitLite.instance.customAction( _cameraParent, pos+0.5f, DoChangeBreatheMultiplier, 0, GoKitLiteEasing.Quadratic.EaseInOut );
	}

	/// <summary>
	/// Victory means every goal is complete, or on single-screen levels no zombies remain. Losing
	/// prepares a continue first: two shots and a new section spawned but not finalized (Continue
	/// finalizes it), then time is paused. Levels with a negative index lose without a prompt.
	/// </summary>
	protected IEnumerator DoFinishGame() {
		bool victory = true;

		if( !singleScreen ) {
		for( int i = 0; i < goals.Length; i++ ) {
			if( !goals[i].complete ) {
				victory = false;
				break;
			}
			}
		} else {
			victory = _orderedZombies.Count == 0;
		}

		if( victory ) {
			character.WinLevel();
			yield return new WaitForSeconds(3.0f);
		} else {
			spawnManager.Continue();
			currentShots = CONTINUE_SHOTS;
			shotsRemaining = CONTINUE_SHOTS;
			SpawnSectionZombies( 1, false, false );
			yield return new WaitForSeconds(3.0f);

			Time.timeScale = 0;

			if( _levelIndex >= 0 )
				hud.ContinuePrompt( goals, _continueCount, Continue, LoseGame );
			else
				LoseGame();
			yield break;
		}
		
		Time.timeScale = 0;
		FinishGame( false );
	}

	/// <summary>
	/// Ramps the camera breathing in over the first 20% of the move and out over the last 20%.
	/// Example: t = 0.1 and t = 0.9 both give 0.5.
	/// </summary>
	protected void DoChangeBreatheMultiplier( Transform trans, float t ) {
		if( t < 0.2f ) {
			CameraBreathe.multiplier = t / 0.2f;
			return;
		}
		if( t > 0.8f ) {
			CameraBreathe.multiplier = ( 1.0f - t ) / 0.2f;
			return;
		}
		CameraBreathe.multiplier = 1.0f;
	}
	
	/// <summary>
	/// Zeroing the shots makes FinishGame report a levelCompletion of 1.
	/// </summary>
	protected void LoseGame() {
		currentShots = 0;
		shotsRemaining = 0;
		FinishGame( false );
	}
	
	protected void OnLevelIntroduced() {
		hud.ShowHUD();
		character.LevelStart();

		for( int i = 0; i < _levelGoalItems.Length; i++ ) {
			for( int j = 0; j < _levelGoalItems[i].Length; j++ )
				_levelGoalItems[i][j].CheckShowPoints();
		}
	}

	/// <summary>
	/// levelCompletion is the share of shots used: 12 total with 3 left gives 0.75. completion may
	/// exceed 1, unbiasedCompletion uses raw counts, and fooCompletion caps each goal at its need.
	/// Example: 46 of 40 gives 1.15, which with default thresholds 1.125 and 1.25 earns two stars
	/// and a score of 1150.
	/// </summary>
	protected void FinishGame( bool quit ) {
		float levelCompletion = 1.0f - (float)shotsRemaining / totalShots;
		bool victory = true;

		float completion;
		float fooCompletion;
		float unbiasedCompletion;

		if( !singleScreen ) {
			float totalCount = 0;
			float rawTotalCount = 0;
			float capNeeded = 0;
			float totalNeeded = 0;
			for( int i = 0; i < goals.Length; i++ ) {
				totalCount += goals[i].count;
				rawTotalCount += goals[i].rawCount;
				capNeeded += Mathf.Min( goals[i].amountNeeded, goals[i].count );
				totalNeeded += goals[i].amountNeeded;
				victory &= goals[i].complete;
			}

			completion = totalCount / totalNeeded;
			unbiasedCompletion = rawTotalCount / totalNeeded;
			fooCompletion = capNeeded / totalNeeded;
		} else {
			// On single-screen levels a win scores 1 plus the shots left, so it passes the default
			// star thresholds; a loss scores 0.
			victory = _orderedZombies.Count == 0;
			if( victory ) {
				levelCompletion = 1;
				completion = 1 + shotsRemaining;
			} else {
				completion = 0;
			}
			unbiasedCompletion = completion;
			fooCompletion = Mathf.Clamp( completion, 0, 1 );
		}

		int stars = 0;
		if( victory ) {
			stars++;
			float threeStarPercent = ( _data.threeStarPercent >= 1.0f ) ? _data.threeStarPercent : 1.25f;
			float twoStarPercent = ( _data.twoStarPercent >= 1.0f ) ? _data.twoStarPercent : Mathf.Lerp( 1.0f, threeStarPercent, .5f );
			
			if( completion >= twoStarPercent )
				stars++;
			if( completion >= threeStarPercent )
				stars++;
		}

		// A quit skips the HUD and leaves game logic running; only the result is logged.
		if( !quit ) {
			hud.FinishGame( stars, Mathf.RoundToInt( completion * 1000f ) );
			DisableGameLogic();
		}

		LogLevelEvent( levelCompletion, completion, fooCompletion, unbiasedCompletion, stars, quit );
	}
	
	/// <summary>
	/// Resets the counter once both callbacks arrived. Active objects whose right edge lies more
	/// than 1.5 cells left of the new firing point are switched off. Example: scale 1 and firing x
	/// 20 give cutoff 18.5. They stay listed until FireBullet prunes inactive ones.
	/// </summary>
	protected void OnFinishMove() {
		_finishMoveCounter++;
		if( _finishMoveCounter < 2 )
			return;
		_finishMoveCounter = 0;

		LevelBaseSettings settings = spawnManager.settings;
		Vector3 searchPosition = GridUtils.PositionAtIndex( settings.width, settings.height, pathPoints[currentArea].gridIndex, settings.scale );

		float cutoff = searchPosition.x - settings.scale * 1.5f;
		for (int i = 0; i < _currentPhysicsObjects.Count; i++) {
			var itemBounds = _currentPhysicsObjects[i].itemRenderer.bounds;
			if( itemBounds.max.x < cutoff )
				_currentPhysicsObjects[i].gameObject.SetActive( false );
		}

		for( int i = 0; i < _levelGoalItems.Length; i++ ) {
			for( int j = 0; j < _levelGoalItems[i].Length; j++ )
				_levelGoalItems[i][j].CheckShowPoints();
		}

		hud.points.ClearTargetedGoalItems( _levelGoalItems );
		OnCollectCounters();
	}
	
	protected void CollectCounters() {
		hud.CollectCounters(OnCollectCounters);
	}
	
	/// <summary>
	/// A rampage starts at most once: only when it is not already active, shots remain, the level
	/// is not single-screen and every goal is complete. The HUD rampage sequence then continues to
	/// OnCountGoals.
	/// </summary>
	protected void OnCollectCounters() {
		if (rampage || shotsRemaining == 0 || singleScreen) {
			OnCountGoals();
			return;
		}

		for( int i = 0; i < goals.Length; i++ ) {
			if( !goals[i].complete ) {
				OnCountGoals();
				return;
			}
		}

		rampage = true;
		hud.CompleteGoals();
		hud.Rampage( OnCountGoals );
	}
	
	/// <summary>
	/// In the last area before any shot there has been fired (currentShots still equals its
	/// allotment), the last-stand screen plays before the next turn.
	/// </summary>
	protected void OnCountGoals() {
		if( currentArea == spawnManager.settings.areas - 1 && currentShots == pathPoints[currentArea].shots ) {
			hud.lastStand.LastStand( PrepareNextTurn );
			return;
		}
		PrepareNextTurn();
	}
	
	/// <summary>
	/// Subscribed in Initialize. Destroyed or inactive zombies are skipped.
	/// </summary>
	protected void OnExplosion( Vector3 position ) {
		for( int i = 0; i < _orderedZombies.Count; i++ ) {
			if( !_orderedZombies[i] )
				continue;

			if( !_orderedZombies[i].gameObject.activeSelf )
				continue;

			_orderedZombies[i].ExplosionReaction( position );
		}
	}
	
	/// <summary>
	/// Gives control back and aims the character. Zombies left of the character's column are hidden
	/// but kept in the list; FireBullet recycles them on the next shot. Two or more hidden zombies
	/// highlight the rewind button and, from level index 4 while rewind is locked, show its
	/// tutorial.
	/// </summary>
	protected void PrepareNextTurn() {
		_screenBounds.collidersActive = true;
		controlDisabled = false;
		character.Aim();

		LevelBaseSettings settings = spawnManager.settings;
		Vector3 characterPos = character.transform.position;
		GridPoint characterPoint = GridUtils.PointAtPosition( settings.width, settings.height, characterPos + new Vector3( -settings.scale, 1, 0 ), false, settings.scale );

		int charX = characterPoint.x;

		int count = 0;
		for( int i = 0; i < _orderedZombies.Count; i++ ) {
			if( _orderedZombies[i].point.x >= charX )
				continue;

			_orderedZombies[i].gameObject.SetActive( false );
			count++;
		}
		rewindAvailable = true;

		bool rewindPotential = count >= 2;
		if (_levelIndex >= 4 && !_TEMP_Progress.progress.unlockedRewind && rewindPotential) {
			hud.RewindTutorial();
		}

		hud.rewindButtonHighlight.highlighted = rewindPotential;

		if( _boxSettings != null )
			_boxSettings.ReclaimBoxes( Camera.main );
	}

	/// <summary>
	/// Recycles the zombies spawned during the rewound turn. If the area changed, it switches off
	/// the section DoSpawn had activated at currentArea + 2 and restores the earlier area, which
	/// slides the window back.
	/// </summary>
	protected void OnFinishRewind() {
		for( int i = 0; i < _spawnedZombies.Count; i++ ) {
			_orderedZombies.Remove( _spawnedZombies[i] );
			// A revived zombie may have taken this cell back in Rewind; its entry stays.
			if( _zombies[_spawnedZombies[i].point.x, _spawnedZombies[i].point.y] == _spawnedZombies[i] )
				_zombies[_spawnedZombies[i].point.x, _spawnedZombies[i].point.y] = null;
			_spawnedZombies[i].Recycle();
		}
		_spawnedZombies.Clear();

		_screenBounds.collidersActive = true;
		controlDisabled = false;

		if( currentArea == lastTurnArea )
			return;

		int destroyIndex = currentArea + 2;
		if( destroyIndex < _physicsObjects.Length ) {
			for( int i = 0; i < _physicsObjects[destroyIndex].Length; i++ ) {
				LevelPhysicsObject obj = _physicsObjects[destroyIndex][i];
				if( obj == null )
					continue;
				obj.gameObject.SetActive( false );
				_currentPhysicsObjects.Remove( obj );
			}
		}

		currentArea = lastTurnArea;

		for( int i = 0; i < _levelGoalItems.Length; i++ ) {
			for( int j = 0; j < _levelGoalItems[i].Length; j++ )
				_levelGoalItems[i][j].CheckShowPoints();
		}
	}
	
	/// <summary>
	/// Disabling the component stops Update and LateUpdate; every active physics object still
	/// present is then deactivated.
	/// </summary>
	protected void DisableGameLogic() {
		enabled = false;
		for( int i = 0; i < _physicsObjects.Length; i++ ) {
			for( int j = 0; j < _physicsObjects[i].Length; j++ ) {
				if( !_physicsObjects[i][j] )
					continue;
				if( !_physicsObjects[i][j].gameObject.activeSelf )
					continue;
				_physicsObjects[i][j].Deactivate();
			}
		}
	}

	/// <summary>
	/// The baked shadow mesh is built from the grid with the theme's lighting angle and placed 5
	/// units in front at z = -5.
	/// </summary>
	protected void GenerateShadows() {
		Mesh mesh = grid.GenerateShadows( new Color( 0.2f, 0.2f, 0.6f, 0 ), themeSettings.lightingAngle, 7.5f );
		
		GameObject shadowObj = new GameObject("shadows");
		shadowObj.transform.position += new Vector3( 0, 0, -5 );
		
		Material shadMat = new Material( Shader.Find("Lighting/Platform_Shadow") );
		
		shadowObj.AddComponent<MeshFilter>().sharedMesh = mesh;
		shadowObj.AddComponent<MeshRenderer>().sharedMaterial = shadMat;
	}
	
	/// <summary>
	/// Creates a quad covering the grid, centred on the origin and split into two triangles. The
	/// light direction comes from the theme angle: 0° gives (0, 1, 0) and 90° gives (1, 0, 0); it
	/// is set as a global shader vector.
	/// </summary>
	protected void GenerateCastShadowMesh() {
		float left = grid.width * -0.5f;
		float right = grid.width * 0.5f;
		float top = grid.height * 0.5f;
		float bot = grid.height * -0.5f;
		
		Mesh mesh = new Mesh();
		
		float zPos = 0;
		mesh.vertices = new Vector3[] {
			new Vector3( left,	top,	zPos),
			new Vector3( right,	top,	zPos),
			new Vector3( left,	bot,	zPos),
			new Vector3( right,	bot,	zPos)
		};
		
		mesh.triangles = new int[] {
			0, 1, 2,
			2, 1, 3
		};
		
		Material shadMat = new Material( Shader.Find("Lighting/Cast_Shadow") );
		shadMat.color = new Color( 0.2f, 0.2f, 0.6f, 0 );
		float lightingAngle = themeSettings.lightingAngle;
		Vector3 dir = new Vector3( Mathf.Sin( lightingAngle * Mathf.Deg2Rad ), Mathf.Cos( lightingAngle * Mathf.Deg2Rad ), 0 );
		Shader.SetGlobalVector( "_LightingDirection", dir );
		
		GameObject castObj = new GameObject("castShadows");
		castObj.AddComponent<MeshFilter>().sharedMesh = mesh;
		castObj.AddComponent<MeshRenderer>().sharedMaterial = shadMat;
		castObj.transform.position = new Vector3( 0, 0, 2.75f );
	}

	/// <summary>
	/// _eventLogged is set before the progress check, so if progress is not initialized the result
	/// is never logged later either. FinishLevel returns the attempt data that the analytics event
	/// reports.
	/// </summary>
	protected void LogLevelEvent( float levelCompletion, float completion, float fooCompletion, float unbiasedCompletion, int stars, bool quit ) {
		if( _eventLogged )
			return;
		_eventLogged = true;

		if( !_TEMP_Progress.initialized )
			return;

		LevelEndData levelEndData = _TEMP_Progress.FinishLevel( _levelIndex, _levelId, levelCompletion, fooCompletion, completion );

		System.Text.StringBuilder fooSettings = new System.Text.StringBuilder( pathPoints.Length );
		for( int i = 0; i < pathPoints.Length; i++ )
			fooSettings.Append( pathPoints[i].pointIndex );

		ulong fooSettingsHash = ulong.Parse( fooSettings.ToString() );
		if( !singleScreen )
			SZ3Analytics.FinishLevelEvent( levelEndData.firstCompletion, _levelIndex + 1, !quit, completion, fooCompletion, unbiasedCompletion, _continueCount, _rewindCount, Time.time - _startTime, fooSettingsHash, _killedZombieCount, levelEndData.foo95Attempts, levelEndData.attempts );
		else
			SZ3Analytics.FinishSingleLevelEvent( _levelId, !quit, fooCompletion, Time.time - _startTime );

		SZ3Analytics.ZombiesKilledEvent( _killedZombieCount );

		SZ3Achievements.ReportAchievements();
	}

	/// <summary>
	/// After a progress sync, if the synced current level is below this level's index, the menu
	/// scene is loaded.
	/// </summary>
	protected void OnProgressSynced( bool levelChanged ) {
		if( _TEMP_Progress.progress.currentLevel < _levelIndex )
			Application.LoadLevel( "menu" );
	}
}
