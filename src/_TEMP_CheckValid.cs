/*
 * In Awake, for a genuine build only, sets the global shader LOD to 210, hides the invalid message
 * and loads the menu scene; otherwise it does nothing.
 */
using UnityEngine;

public class _TEMP_CheckValid : MonoBehaviour
{
	public GameObject invalidMessage;
	
	private void Awake()
	{
		if ( !Application.genuine )
			return;
		
		Shader.globalMaximumLOD = 210;
		invalidMessage.SetActive( false );
		Application.LoadLevel( "menu" );
	}
}
