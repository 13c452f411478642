using UnityEngine;

/**
 * weapon settings
 **/

public class WeaponSettings : ScriptableObject {
	
	/**
	 * weapon name
	 **/
	
	public string weaponName;
	
	/**
	 * bullet to use when firing this weapon
	 */
	
	public Bullet bulletPrefab;
	
	/**
	 * the amount of turns we need to wait
	 * until we can fire this weapon again.
	 **/
	
	public int cooldown;

	/**
	 * the number of bullets to fire from this weapon.
	 * when the weapon runs out, it is removed.
	 * you can set this to 0 or -1 to disable bullet limits
	 **/
	
	public int shots;
	
}
