/*
 * Stores the editor's starting area, starting point and settings selections. The copy constructor
 * copies the numbers and builds new selections from the source's.
 */
using UnityEngine;

[System.Serializable]
public class LevelEditorData
{
	public int startingArea;
	public int startingPoint;
	
	public LevelSettingsSelections selections;
	
	public LevelEditorData()
	{
	}
	
	public LevelEditorData(LevelEditorData d)
	{
		startingArea = d.startingArea;
		startingPoint = d.startingPoint;
		
		selections = new LevelSettingsSelections(d.selections);
	}
}
