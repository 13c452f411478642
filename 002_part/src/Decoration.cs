using UnityEngine;

/// <summary>
/// Base for assets that add level decoration built from the level grid.
/// </summary>
public abstract class Decoration : ScriptableObject {

	public bool excludeAndroid;

	public abstract void CreateData (LevelManager manager);

	public abstract void Clear ();

	/// <summary>
	/// Uses excludeAndroid alone, with no platform check, so setting it turns the decoration off
	/// everywhere.
	/// </summary>
	protected bool shouldCreate {
		get {
			return !excludeAndroid;
		}
	}

}
