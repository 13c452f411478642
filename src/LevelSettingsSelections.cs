/// <summary>
/// The level editor's choice in each of its settings lists, by position in the list.
/// </summary>
[System.Serializable]
public class LevelSettingsSelections
{
	public int[] indices = new int[0];

	public LevelSettingsSelections()
	{
	}

	public LevelSettingsSelections(LevelSettingsSelections s)
	{
		if (s != null && s.indices != null)
			indices = (int[])s.indices.Clone();
	}
}
