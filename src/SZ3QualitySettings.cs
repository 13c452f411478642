/// <summary>
/// The quality values the game reads when it starts and when it builds a level.
/// </summary>
public static class SZ3QualitySettings
{
	public static int framerate = 60;
	public static int shaderLOD = 300;
	public static bool highQuality = true;
	public static bool renderBakedShadows = true;
	public static bool renderCastShadows = false;
	public static int zombieRagdollLimit = 8;
}
