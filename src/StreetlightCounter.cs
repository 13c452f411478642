using UnityEngine;

/// <summary>
/// The lamps on a firing point's streetlight, one lit per shot left there.
/// </summary>
public class StreetlightCounter : MonoBehaviour
{
	public GameObject[] lights;

	public void SetShot(int shots)
	{
		for (int i = 0; i < lights.Length; i++)
			lights[i].SetActive(i < shots);
	}
}
