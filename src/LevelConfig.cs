/// <summary>
/// Holds static state shared across the program: a reload flag starting false and a level id
/// starting at -1.
/// </summary>
public class LevelConfig
{
	public static bool reload = false;
	
	public LevelConfig()
	{
	}
	
	public static int levelId = -1;
}
