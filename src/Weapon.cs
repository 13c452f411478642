using UnityEngine;

/**
 * weapon during a level
 **/

public class Weapon {
	
	/**
	 * weapon settings
	 **/
	
	protected WeaponSettings _settings;
	
	/**
	 * shots left
	 **/
	
	protected int _shotsRemaining;
	
	/**
	 * turns to wait before the next firing
	 **/
	
	protected int _turnCooldown;
	
	public Weapon(WeaponSettings s) {
		//initialize
		
		this._settings = s;
		
		this._turnCooldown = 0;
		this._shotsRemaining = this._settings.shots;
	}
	
	/**
	 * how many shots do we have left
	 **/
	
	public int shotsRemaining {
		get {
			return this._shotsRemaining;
		}
	}
	
	/**
	 * how long must we wait before the next shot
	 **/
	
	public int turnCooldown {
		get {
			return this._turnCooldown;
		}
	}
	
	/**
	 * weapon name
	 */
	
	public string weaponName {
		get {
			return this._settings.weaponName;
		}
	}
	
	/**
	 * bullet prefab to use when this weapon is fired
	 **/
	
	public Bullet bulletPrefab {
		get {
			return this._settings.bulletPrefab;
		}
	}
	
	/**
	 * can we currently fire this weapon?
	 **/
	
	public bool available {
		get {
			// With shots at 0 or -1 the weapon never runs out: a count from -1 only keeps falling
			// below zero and never equals 0, and a count from 0 is let through by its setting.
			return this._turnCooldown <= 0 && (this._shotsRemaining != 0 || this._settings.shots == 0);
		}
	}
	
	/**
	 * fire this weapon and remove a shot count.
	 **/
	
	public Bullet Fire() {
		//make sure that we can fire
		
		if (!this.available) {
			return null;
		}

		//cooldown, this turn and the next. remove one shot
		
		this._turnCooldown = this._settings.cooldown + 1;
		this._shotsRemaining--;
		
		return this._settings.bulletPrefab;
	}
	
	/**
	 * we have passed a turn without firing.
	 * this allows us to restore cooldown before we fire again.
	 **/
	
	public void PassTurn() {
		// There is no lower bound; the count keeps dropping below zero, which still reads as
		// available.
		this._turnCooldown--;
	}
}
