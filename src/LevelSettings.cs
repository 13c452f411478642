using UnityEngine;

/// <summary>
/// A level laid out in a scene: its block grid, with the level's objects as children.
/// </summary>
public class LevelSettings : MonoBehaviour
{
	public Grid grid;
}
