using UnityEngine;

[RequireComponent (typeof(TextMesh))]
public class LocalizedTextMesh : MonoBehaviour 
{
	public string keyValue;
    
	public void Awake () 
	{
		LocalizeTextMesh(keyValue);
	}

	public void LocalizeTextMesh(string keyValue) 
	{
		// A missing or empty key is reported and the authored text is kept.
		if (string.IsNullOrEmpty(keyValue))
		{
			Debug.LogError("Please set the KeyValue that should be used for this TextMesh (" + name + ")");
			return;
		}
        
		TextMesh textMesh = gameObject.GetComponent<TextMesh>();
		textMesh.text = Language.Get (keyValue);
	}
}
