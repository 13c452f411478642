using UnityEngine;

/// <summary>
/// Base for assets that add level decoration built from the level grid.
/// </summary>
public abstract class Decoration : ScriptableObject {

	public bool excludeAndroid;

	public abstract void CreateData (LevelManager manager);

	public abstract void Clear ();

	/// <summary>
	/// excludeAndroid turns the decoration off in Android builds only.
	/// </summary>
	protected bool shouldCreate {
		get {
#if UNITY_ANDROID
			return !excludeAndroid;
#else
			return true;
#endif
		}
	}

}
