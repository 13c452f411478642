/*
 * A player character that turns touch input into an aimed shot. Update projects the first input
 * onto the z = 0 plane and records the aim direction in a ten-slot history. It then places the
 * reticle, has the CharacterAnimation pose the arm, has the BulletPathDrawer draw the path, and on
 * release starts the FireBullet coroutine. SetManager must run before Update, because Update reads
 * the LevelManager and the drawer built there. Static helpers load Character prefabs from
 * Resources, and Move hands path travel to the CharacterMover while MoverEvent plays alternating
 * step sounds.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Character : MonoBehaviour {

	/// <summary>
	/// Tries the adjusted name first, which may carry the reskin suffix, and falls back to the
	/// plain name when no prefab exists under it.
	/// </summary>
	public static Character LoadCharacter(string n) {
		Character c = Resources.Load<Character>(charactersDirectory + GetAppropriateCharacterName(n));
		
		if (c != null) {
			return c;
		}
		
		return Resources.Load<Character>(charactersDirectory + n);
	}
	
	/// <summary>
	/// Index 0 is left null for the worker, so the loaded characters occupy indices 1 to Length -
	/// 1, in the order LoadAll returned them.
	/// </summary>
	public static Character[] LoadCharacterList() {
		// Get character list
		Character[] unsortedList = Resources.LoadAll<Character>(charactersDirectory);
		// Need a size + 1 index to accomodate worker person
		Character[] loadedList = new Character[unsortedList.Length + 1];
		// First character is the worker
		loadedList[0] = null;
	
		// Assign remaining list of characters
		for (int i = 1; i < loadedList.Length; i++) {
			loadedList[i] = unsortedList[i-1];
		}
		
		return loadedList;
	}
	
	public const string charactersDirectory = "Characters/";
	public const string dyingLightSuffix = "_DL";
	
	/// <summary>
	/// Provides the appropriate character name for the current game state (DLC, Reskin)
	/// </summary>
	/// <param name="originalName">Original name.</param>
	public static string GetAppropriateCharacterName(string originalName) {
		// Outside play mode the name is returned unchanged. During play with the reskin active,
		// "Soldier" becomes "Soldier_DL", and an empty name is first replaced by the default
		// character.
		if(Application.isPlaying) {
		
			if(string.IsNullOrEmpty(originalName)) {
				originalName = LevelItemSettings.settings.defaultCharacter;
			}
		
			if(DyingLightReskin.isActive) {
				return originalName + dyingLightSuffix;
			}
		}
	
		return originalName;
	}
	
	[HideInInspector]
	public bool allowAiming = true, allowFiring = true;
	
	public bool aiming {get; protected set;}
	public bool firing {get; protected set;}
	public bool touched {get; protected set;}
	
	public Bullet bulletPrefab;
	public LineRenderer laserPrefab;
	public int reflections;
	public Vector3 firePoint;
	public CharacterAnimation characterAnimation;
	public string displayName;
	public Color drawColor;
	public Sprite sprite;
	public Sprite weaponSprite;
	public Sprite loseSprite;
	public CharacterMover mover;
	public SoundCollection playerSounds;
	
	protected Transform _reticle;
	protected LevelManager _manager;
	protected Plane _raycastPlane;
	protected LineRenderer[] _lasers;
	protected MaterialFader _laserFader;
	protected Transform _transform;
	protected Vector3[] _previousTouchDirections;
	protected float _holdTime;
	protected bool _waiting, _locked;
	protected BulletPathDrawer _drawer;
	protected bool _soundToggle;
	
	void Awake() {
		_transform = transform;
		_raycastPlane = new Plane(Vector3.back, Vector3.zero);
		// One line renderer for the direct segment plus one per reflection.
		_lasers = new LineRenderer[reflections + 1];
		if (_reticle == null) {
			_reticle = (Instantiate(Resources.Load("UI/reticle")) as GameObject).transform;
		}
		
		// The extra last slot holds the reticle's material, so the fader dims the reticle together
		// with the lasers.
		Material[] laserMaterials = new Material[_lasers.Length + 1];
		
		float fadeAmount = 1f/_lasers.Length;
		
		for (int i = 0; i < _lasers.Length; i++) {
			_lasers[i] = Instantiate(laserPrefab);
			laserMaterials[i] = _lasers[i].material;
			// Alpha steps down evenly along the chain. With reflections = 2 there are three lasers
			// and fadeAmount = 1/3: laser 0 goes 1 to 0.67, laser 1 goes 0.67 to 0.33, and laser 2
			// goes 0.33 to 0.
			float a = (_lasers.Length - i) * fadeAmount;
			_lasers[i].SetColors(new Color(1, 1, 1, a), new Color (1, 1, 1, a - fadeAmount));
		}
		
		laserMaterials[laserMaterials.Length - 1] = _reticle.GetComponent<Renderer>().material;
		
		_laserFader = new MaterialFader(laserMaterials, "_Intensity", 0.5f);
		
		_previousTouchDirections = new Vector3[10];
		
		aiming = true;
	}
	
	void Update() {
	
		// The fader advances every frame, even when aiming is blocked, so the laser keeps fading
		// out after a shot.
		_laserFader.Update();
	
		if (!allowAiming) {
			return;
		}
		if (firing) {
			return;
		}
	
		if (_waiting) {
			return;
		}
		
		// Relax runs before every later early return, so any frame that ends without an Aim call
		// lets the animation lower its aim weights. Aim, later in the same frame, raises them
		// again.
		characterAnimation.Relax();
	
	
		
		if (_manager.controlDisabled) {
			return;
		}
		if (_manager.selectedPowerup != null) {
			return;	
		}
		
		if (!InputManager.inputs[0].uncaught) {
			return;
		}
		
		// A new touch resets the hold timer and the lock and hides the HUD buttons for as long as
		// the aim lasts.
		if (InputManager.inputs[0].inputPhase == InputPhase.BEGAN) {
			_holdTime = 0f;
			touched = true;
			_locked = false;
			_manager.hud.HideButtons();
		}
		
		// Frames where the finger is still skip the redraw. touched is false when the touch was
		// cancelled by coming too near the character or has already been released.
		if (InputManager.inputs[0].inputPhase == InputPhase.STATIONARY || touched == false) {
			return;
		}
		
		// A moving, uncaught second input locks the aim, so the target stays at the reticle's
		// current position instead of following the first finger.
		_locked = !(InputManager.inputs[1].inputPhase == InputPhase.STATIONARY) && InputManager.inputs[1].uncaught;
		
		// Fire direction is always towards target
		Vector3 fireObjectPosition = transform.TransformPoint(firePoint);
		
		Vector3 targetPosition;
		Vector3 fireDirection;
		
		if (!_locked) {
			Ray r = InputManager.inputs[0].cameraRay;
			float distance;
			_raycastPlane.Raycast(r, out distance);
			targetPosition = r.GetPoint(distance);
			
			fireDirection = (targetPosition - fireObjectPosition).normalized;
			
			// Shift past direction values forward
			for (int i = _previousTouchDirections.Length - 1; i > 0; i--) {
				// Each slot copies the one below it, from the back, so the last slot holds the
				// direction of nine frames before this one; the direction used below is always a
				// past frame's direction, never this frame's.
				_previousTouchDirections[i] = _previousTouchDirections[i-1];
			}
			// Add new direction value
			_previousTouchDirections[0] = fireDirection;
			
			// A squared distance under 16 means the touch is within 4 units of the fire point.
			// That cancels the aim, returns the character to idle and restores the buttons.
			if (Vector3.SqrMagnitude (fireObjectPosition - targetPosition) < 16f) {
				touched = false;
				characterAnimation.Idle();
				
				_manager.hud.ShowButtons();
				return;
			}
		}
		else {
			targetPosition = _reticle.position;
		}
		
		fireDirection = _previousTouchDirections[_previousTouchDirections.Length - 1];
		
		// The target is moved onto the delayed direction at the same distance, so the reticle lags
		// behind the finger by the history length.
		targetPosition = fireObjectPosition + fireDirection * Vector3.Distance(fireObjectPosition, targetPosition);
		
		// Set target point for reticle
		_reticle.position = targetPosition;
		
		// Draw pretty line
		Vector3 firePos = fireObjectPosition + fireDirection * characterAnimation.Aim(firePoint, fireDirection, targetPosition);
		// The laser is brightened only once the animation reports it is fully looking at the
		// target.
		if (characterAnimation.looking) {
			_laserFader.SetValue(1f);
		}
		
		_drawer.Draw(firePos, targetPosition);
		
		_holdTime += Time.deltaTime;
		
		if (InputManager.inputs[0].inputPhase == InputPhase.ENDED) {
			
			_manager.hud.ShowButtons();
			
			touched = false;
			// A release after less than half a second of aiming, or while firing is disallowed,
			// only cancels the aim.
			if (_holdTime < 0.5f || !allowFiring) {
				characterAnimation.Idle();
				return;
			}
			aiming = false;
			// Fire receives the negated delayed direction scaled by 100 and returns how long to
			// wait before the bullet spawns.
			float delay = characterAnimation.Fire(-_previousTouchDirections[_previousTouchDirections.Length - 1] * 100f);
			
			StartCoroutine(FireBullet(firePos, fireDirection, delay));
		}
	}
	
	void OnTriggerEnter(Collider c) {
		
		PlayerActivationNode node = c.GetComponent<PlayerActivationNode>();
		
		if (node) {
			node.Activate();
		}
	}
	
	protected IEnumerator FireBullet(Vector3 firePos, Vector3 dir, float delay) {
		// Setting firing and _waiting makes Update return early. firing clears once the bullet
		// spawns, and _waiting clears one second later, blocking a new aim until then.
		firing = true;
		_waiting = true;
		
		if (delay > 0) {
			yield return new WaitForSeconds(delay);
		}
		
		firing = false;
		
		Bullet b = Instantiate(bulletPrefab);
		_manager.FireBullet (b);
		// The bullet is limited to the grid's bounds and shares this character's path drawer.
		b.Fire (firePos, dir, GridUtils.GetGridBounds(_manager.grid.width, _manager.grid.height), _drawer);
		
		yield return new WaitForSeconds(1);
		_waiting = false;
	}
	
	/// <summary>
	/// Play the level start animation
	/// </summary>
	public void LevelStart() {
		characterAnimation.StartLevel();
	}

	/// <summary>
	/// Move this player along a path
	/// </summary>
	/// <returns>The estimated duration of the movement</returns>
	/// <param name="points">Points to move between. Players move in a straight line between the points.</param>
	/// <param name="callback">The method to call when characterMover reaches the destination.</param>
	public float Move(SelectedPlayerPathMovePoint[] points, System.Action callback, bool reverse = false) {
		characterAnimation.DisableAnimation();
		if (reverse) {
			GetComponent<Collider>().enabled = false;
		}
		// Animation is disabled for the move, and for a reverse move the collider is too. Both are
		// restored in the completion wrapper before the caller's callback runs, and MoverEvent is
		// passed as the mover's per-point event.
		return mover.Move(points, () =>{
			characterAnimation.EnableAnimation();
			if (reverse) {
				GetComponent<Collider>().enabled = true;
			}
			if (callback != null) {
				callback();
			}
		}, MoverEvent, reverse);
	}
	
	/// <summary>
	/// Chooses sound and camera kick by the current point type: run gives footsteps with a 7.5
	/// kick, climb gives ladder steps with a 2.5 kick, and anything else gives a landing with a 15
	/// kick.
	/// </summary>
	protected void MoverEvent() {
		string sound = null;
		if (mover.currentPointType == PlayerPointType.RUN) {
		
			if(_soundToggle) {
				sound = "player_footstep_left";
			}
			else {
				sound = "player_footstep_right";
			}
			
			CameraSpring.AddForce(new Vector3(0f, -7.5f, 0f));
		}
		else if (mover.currentPointType == PlayerPointType.CLIMB) {

			if(_soundToggle) {
				sound = "player_ladder_left";
			}
			else {
				sound = "player_ladder_right";
			}
			
			CameraSpring.AddForce(new Vector3(0f, -2.5f, 0f));	
		}
		else {
			sound = "player_land";
			CameraSpring.AddForce(new Vector3(0f, -15f, 0f));
		}
		
		if(string.IsNullOrEmpty(sound)) {
			return;
		}
		
		// Flipping after each played sound alternates left and right, so consecutive run or ladder
		// events give left, right, left.
		_soundToggle = !_soundToggle;
		
		playerSounds.PlaySound(sound);
	}
	
	public void Celebrate() {
		characterAnimation.Celebrate();
	}
	public void WinLevel() {
		characterAnimation.WinLevel();
	}
	
	public void Aim() {
		aiming = true;
	}
	
	public void SetManager(LevelManager m) {
		
		_manager = m;
	
		// The drawer is built only on the first call. The fader made in Awake is then replaced
		// with one that fades the drawer's material and the reticle.
		if (_drawer == null) {
			_drawer = bulletPrefab.bulletMoveSettings.GetPathDrawer(_transform, bulletPrefab, _manager.hud.points);
			Material[] laserMaterials = new Material[2];
			laserMaterials[0] = _drawer.material;
			laserMaterials[1] = _reticle.GetComponent<Renderer>().material;
			
			_laserFader = new MaterialFader(laserMaterials, "_Intensity", 0.5f);
		}
	}
}
