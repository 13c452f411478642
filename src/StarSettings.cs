using UnityEngine;

//use this as a resource asset to load anywhere

public class StarSettings : ScriptableObject {
	
	public const string starsDirectory = "SpawnSettings/";
	
	public float twoStarRatio;
	public float threeStarRatio;
	
	//display settings
	
	public string displayName;
	public Color drawColor;
	
	public static StarSettings LoadSettings(string n) {
		if (string.IsNullOrEmpty(n)) {
			return null;
		}
		return Resources.Load(starsDirectory + n) as StarSettings;
	}
	public static StarSettings[] LoadSettingsList() {
		// Every StarSettings under the folder is loaded, including ones shared with spawn
		// settings.
		StarSettings[] list = Resources.LoadAll<StarSettings>(starsDirectory);
		
		//load null at the beginning
		
		StarSettings[] temp = new StarSettings[list.Length + 1];
		// Slot 0 is null so a list can offer "none"; real entries are shifted up by one.
		temp[0] = null;
		for (int i = 1; i < temp.Length; i++) {
			temp[i] = list[i-1];
		}
		return temp;
	}
	
	public int TwoStarPoints(int points) {
		// Rounds to the nearest integer, halves to even: 150 points at ratio 0.75 (112.5) give 112.
		return Mathf.RoundToInt(points * this.twoStarRatio);
	}
	
	public int ThreeStarPoints(int points) {
		return Mathf.RoundToInt(points * this.threeStarRatio);
	}
}
