using UnityEngine;

/*
 * this is the type of powerup that you select into a powerup slot.
 */

public abstract class SelectablePowerup : ScriptableObject {
	
	/**
	 * level instructions telling the user how to use the powerup.
	 **/
	
	public string instructions;
	
	/**
	 * the level manager containing this powerup.
	 **/
	
	protected LevelManager _manager;
	
	/**
	 * this powerup's manager.
	 **/
	
	protected UIPowerupInGameManager _powerupManager;
	
	/**
	 * if the user did not start with this item, it is present in the collectable items.
	 * we need a reference to it so that we can remove it when they use it.
	 **/
	
	protected CollectableCurrencyItem _item;
	
	/// <summary>
	/// Shared base for powerups picked into a slot and then aimed on screen; subclasses drive the
	/// aiming each frame through UpdatePowerup.
	/// </summary>
	protected SelectablePowerup() {
		
	}
	
	/**
	 * initialize the powerup with
	 * a reference to the level manager containing this powerup
	 **/
	
	public virtual void Initialize(LevelManager m, UIPowerupInGameManager pm, CollectableCurrencyItem c) {
		this._manager = m;
		this._powerupManager = pm;
		
		this._item = c;
	}
	
	/**
	 * called when this powerup is selected
	 **/
	
	public virtual void Select() {
		this._manager.SelectPowerup(this);
	}
	
	/**
	 * called when the powerup is deselected
	 **/
	
	public virtual void Deselect() {
		this._manager.DeselectPowerup();
	}
	
	/**
	 * called when the user uses the powerup
	 **/
	
	public virtual void Use() {
		this._manager.UsePowerup();
		// The level manager is told first, then the in-game powerup UI clears its selection.
		this._powerupManager.DeselectPowerup();
		
		//remove the collectable item
		
		if (this._item != null) {
			// Null when the player started with the powerup, so there is no collectable to spend.
			this._item.Use();
		}
	}
	
	/**
	 * update the powerup.
	 * allowAiming is given from the turn's weapon.
	 * allowFiring is given from the turn's weapon.
	 **/
	
	public abstract void UpdatePowerup(bool allowAiming, bool allowFiring);
}
