/*
 * Responds to the Android back button and to clicks by calling a static method on an Android Java
 * class with two fixed strings. The button registers with BackButtonRegister for as long as it
 * exists.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class UIAndroidQuitButton : MonoBehaviour, IBackButtonListener
{
    private void Awake()
	{
		BackButtonRegister.instance.RegisterListener( this );
	}
	
	private void OnDestroy()
	{
		// During shutdown the register may already be destroyed, in which case unregistering is
		// skipped.
		if ( !BackButtonRegister.instance )
			return;
		
		BackButtonRegister.instance.UnRegisterListener( this );
	}
	
	public void OnClick()
	{
		Debug.Log("eldario: UIAndroidQuitButton OnClick 322");
		// AndroidJavaClass needs the Android player; this call path is meant for that platform.
		AndroidJavaClass unityPlayer = new AndroidJavaClass("com.eldario.infa.u2jgame");
		unityPlayer.CallStatic("showPosAds", "intervalexitgame", "UIAndroidQuitButton OnClick  intervalexitgame");
	}
	
	public void OnBackButtonClicked()
	{
		OnClick();
	}
}
