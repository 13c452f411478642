/*
 * Sets its Text to Language.Get(key) on Start, unless key is empty.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class LocalizedText : MonoBehaviour
{
	public string key;

	void Start ()
	{
		if (string.IsNullOrEmpty (key)) {
			return;
		}

		GetComponent<Text> ().text = Language.Get (key);
	}
}
