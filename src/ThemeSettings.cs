/*
 * Describes a level theme's blocks, prefabs, background, lighting, audio and display data as a
 * resource asset, and loads themes from the Themes resource folder. While playing, LoadSettings
 * first tries a reskin or holiday theme picked by GetAppropriateThemeName, and falls back to the
 * requested name when that asset is absent.
 */
using UnityEngine;

//use this as a resource asset to load anywhere

public class ThemeSettings : ScriptableObject {
	
	public const string backgroundsDirectory = "Backgrounds/";
	public const string themesDirectory = "Themes/";

	public const string halloweenTheme = "Theme_Halloween";
	public const string christmasTheme = "Theme_Christmas";
	public const string easterTheme = "Theme_Easter";
	public const string dyingLightTheme = "Theme_DL";
	
	public BlockCollection collection;
	public BlockCollection destructibleCollection;
	public BlockCollection destructibleCollectionDestroyed;
	public Wall wallPrefab;
	
	public string backgroundMaterialName;
	public string flattenedBackgroundMaterialName;
	public float lightingAngle;
	
	public ParallaxSettings backgroundParallax;
	
	public FirePoint firePoint;
	
	public Transform blockade;
	public SpawnMarker spawnMarker;
	
	public Decoration[] decorations;
	
	public AudioClip ambientLoop;
	public float ambientLoopVolume = 0.25f;
	
	public string displayName;
	public Color drawColor;
	
	public static ThemeSettings LoadSettings(string n) {
		// If the substituted theme asset is missing, the second load uses the name as given.
		ThemeSettings pack = Resources.Load(ThemeSettings.themesDirectory + ThemeSettings.GetAppropriateThemeName(n)) as ThemeSettings;
		if (pack != null) {
			return pack;
		}
		return Resources.Load(ThemeSettings.themesDirectory + n) as ThemeSettings;
	}
	
	public static ThemeSettings[] LoadSettingsList() {
		ThemeSettings[] list = Resources.LoadAll<ThemeSettings>(themesDirectory);
		
		//add null as an option at the beginning
		
		ThemeSettings[] temp = new ThemeSettings[list.Length + 1];
		temp[0] = null;
		for (int i = 1; i < temp.Length; i++) {
			temp[i] = list[i-1];
		}
		return temp;
	}
	
	//the replacement themes only apply while the game is playing.
	
	public static string GetAppropriateThemeName(string originalName) {
		// The reskin takes priority over every holiday, and the holidays are checked in the order
		// Halloween, Christmas, Easter, so the first active one wins; outside play mode the name
		// passes through unchanged.
		if (Application.isPlaying) {
			if (DyingLightReskin.isActive) {
				return ThemeSettings.dyingLightTheme;
			}
			else if (Holidays.isHalloween) {
				return ThemeSettings.halloweenTheme;
			}
			else if (Holidays.isChristmas) {
				return ThemeSettings.christmasTheme;
			}
			else if (Holidays.isEaster) {
				return ThemeSettings.easterTheme;
			}
		}
		return originalName;
	}
	
	public Material GetBackgroundMaterial() {
		// Outside play mode the full background material is always loaded; while playing, low
		// quality switches to the flattened material.
		if (!Application.isPlaying) {
			return Resources.Load<Material>(ThemeSettings.backgroundsDirectory + this.backgroundMaterialName);
		}
		
		if (SZ3QualitySettings.highQuality) {
			return Resources.Load<Material>(ThemeSettings.backgroundsDirectory + this.backgroundMaterialName);
		}
		else {
			return Resources.Load<Material>(ThemeSettings.backgroundsDirectory + this.flattenedBackgroundMaterialName);
		}
	}
}
