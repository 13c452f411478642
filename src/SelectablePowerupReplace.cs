using UnityEngine;

/**
 * allows the user to select a zombie to replace
 **/

public class SelectablePowerupReplace : SelectablePowerup {
	
	/**
	 * is the user touching the screen?
	 **/
	
	protected bool _touched;
	
	/**
	 * the zombie that is picked for replacing
	 **/
	
	protected Zombie _selectedZombie;
	
	public SelectablePowerupReplace() {
		
	}
	
	/**
	 * update the powerup
	 **/
	
	public override void UpdatePowerup(bool allowAiming, bool allowFiring) {
		//only accept touches.
		
		if (!InputManager.inputs[0].uncaught) {
			// Touches already taken by other input are ignored, so a tap on the HUD does not pick
			// a zombie.
			return;
		}

		//prepare the powerup to fire when the user releases

		if (InputManager.inputs[0].inputPhase == InputPhase.BEGAN) {
			this._touched = true;
		}
		// _touched keeps a touch that began before this powerup was selected from triggering it on
		// release.
		if (InputManager.inputs[0].inputPhase == InputPhase.NONE || !this._touched) {
			return;
		}
		
		//raycast towards the zombies.
		//figure out which zombie we are hightlighting
		
		Ray ray = InputManager.inputs[0].cameraRay;
		
		RaycastHit hit;
		Zombie z = null;
		// The mask 1 << 8 tests only layer 8, with a 1000 unit reach.
		if (Physics.Raycast(ray, out hit, 1000f, 1 << 8)) {
			z = hit.collider.GetComponent<Zombie>();
		}
		
		//if the zombie has changed
		
		if (z != this._selectedZombie) {
			//remove highlighted status from the previous zombie
			
			if (this._selectedZombie != null) {
				this._selectedZombie.HighlightMaterial(false);
			}
			
			//highlight the current zombie
			
			if (z != null) {
				z.HighlightMaterial(true);
			}

			this._selectedZombie = z;
		}
		
		//if they are releasing the touch, stop the powerup selection operation
		
		if (InputManager.inputs[0].inputPhase == InputPhase.ENDED) {
			this._touched = false;
			
			//if they released while they had a zombie selected, use the powerup.
			
			if (this._selectedZombie != null) {
				this._selectedZombie.HighlightMaterial(false);
				this._selectedZombie = null;
				
				// Releasing over empty space cancels without using the powerup.
				this.Use();
			}
		}
	}
	
	/**
	 * selecting this powerup, clear the previous selection
	 **/
	
	public override void Select() {
		base.Select();
		
		// Clears any drag left over from a previous selection.
		this._touched = false;
		this._selectedZombie = null;
	}
}
