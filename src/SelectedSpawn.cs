/// <summary>
/// A spawn cell picked for the current pass: its grid index, how easily the firing points reach
/// it (0 to 1), the marker standing on it if any, and whether this pass has used it.
/// </summary>
public struct SelectedSpawn
{
	public int index;
	public float weight;
	public SpawnMarker marker;
	public bool used;
}
