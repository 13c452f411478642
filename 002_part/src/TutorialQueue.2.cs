using UnityEngine;

//a queue of tutorial settings to do.
//these are specific to the level you are in.

public class TutorialQueue : ScriptableObject {
	
	/**
	 * path that the tutorials are contained within
	 **/
	
	public const string tutorialsPath = "Tutorials/";
	
	/**
	 * list of tutorial items to go through
	 **/
	
	public TutorialItem[] items;
	
	/**
	 * load a powerup tutorial queue given a tutorial name
	 **/
	
	public static TutorialQueue Load(string name) {
		if (string.IsNullOrEmpty(name)) {
			return null;
		}
		
		//load it from a resource folder.
		
		return Resources.Load(TutorialQueue.tutorialsPath + name) as TutorialQueue;
	}
	
	public ActiveTutorial GetActiveTutorial(LevelManager m) {
		// The items array is shared with the asset rather than copied, so hold time written during
		// play lands on the asset's items.
		return new ActiveTutorial(m, this.items);
	}
}
