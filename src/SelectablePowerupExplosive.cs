using UnityEngine;

/**
 * creates an explosion at the user's selected touch position
 **/

public class SelectablePowerupExplosive : SelectablePowerup {
	
	/**
	 * the explosive radius
	 **/
	
	public float radius;
	
	/**
	 * the prefab used to preview the explosion
	 **/
	
	public Transform indicatorPrefab;
	
	/**
	 * is the user touching the screen?
	 **/
	
	protected bool _touched;
	
	/**
	 * the z=0 plane that we raycast against
	 **/
	
	protected Plane _raycastPlane;
	
	/**
	 * the indicator of the explosion
	 **/
	
	protected Transform _indicator;
	
	public SelectablePowerupExplosive() {
		
	}
	
	/**
	 * initialize
	 **/
	
	public override void Initialize(LevelManager m, UIPowerupInGameManager pm, CollectableCurrencyItem c) {
		base.Initialize(m, pm, c);

		//create the indicator
		
		this._indicator = Transform.Instantiate(this.indicatorPrefab);
		// The indicator is parked far off screen while not aiming instead of being hidden.
		this._indicator.position = new Vector3(1000f, 1000f, 1000f);
	}
	
	/**
	 * update the powerup
	 **/
	
	public override void UpdatePowerup(bool allowAiming, bool allowFiring) {
		// Unlike the zombie-picking powerups, this one also waits for the weapon to allow aiming.
		if (!allowAiming) {
			return;
		}
		//only accept touches.
		
		if (!InputManager.inputs[0].uncaught) {
			return;
		}

		//prepare the powerup to fire when the user releases

		if (InputManager.inputs[0].inputPhase == InputPhase.BEGAN) {
			this._touched = true;
		}
		if (InputManager.inputs[0].inputPhase == InputPhase.NONE || !this._touched) {
			return;
		}
		
		//raycast towards the plane.
		//represent that as a hovering target
		
		Ray ray = InputManager.inputs[0].cameraRay;
		
		float distance;
		// A ray parallel to the plane gives no hit, and that frame is skipped, release included.
		if (!this._raycastPlane.Raycast(ray, out distance)) {
			return;
		}
		
		Vector3 hit = ray.GetPoint(distance);
		this._indicator.position = hit;
		
		//if they are releasing the touch, stop the powerup selection operation
		
		if (InputManager.inputs[0].inputPhase == InputPhase.ENDED) {
			this._touched = false;
			this._indicator.position = new Vector3(1000f, 1000f, 1000f);

			// Without firing permission the release still ends the aim and hides the indicator,
			// but the powerup is not spent.
			if (!allowFiring) {
				return;
			}

			//create an explosion and use the powerup

			Explosion.CreateExplosion(hit, this.radius, 10f, null, null);
			
			this.Use();
		}
	}
	
	/**
	 * prepare for selection.
	 * create the z=0 plane to raycast against.
	 **/
	
	public override void Select() {
		base.Select();
		
		this._touched = false;
		// The plane's normal points toward -z and it passes through the origin, so hits land at z
		// = 0.
		this._raycastPlane = new Plane(Vector3.back, Vector3.zero);
	}
}
