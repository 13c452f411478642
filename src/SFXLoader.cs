/*
 * Calls LoadToManager on each sound collection in Start and UnloadFromManager on each when
 * destroyed; persistent keeps the object across scene loads.
 */
using UnityEngine;

public class SFXLoader : MonoBehaviour
{
    public SoundCollection[] collections;
    public bool persistent = false;

    void Awake()
    {
        if (persistent)
        {
            DontDestroyOnLoad(this.gameObject);
        }
    }

	void Start ()
    {
        for (int i = 0; i < collections.Length; i++)
        {
            collections[i].LoadToManager();
        }
	}

    void OnDestroy()
    {
        for (int i = 0; i < collections.Length; i++)
        {
            collections[i].UnloadFromManager();
        }
    }
}
