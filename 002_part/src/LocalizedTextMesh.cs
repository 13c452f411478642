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
		// Only null is rejected; an empty string is still passed to Language.Get.
		if (keyValue == null)
		{
			Debug.LogError("Please set the KeyValue that should be used for this TextMesh (" + name + ")");
			return;
		}
        
		TextMesh textMesh = gameObject.GetComponent<TextMesh>();
		textMesh.text = Language.Get (keyValue);
	}
}
