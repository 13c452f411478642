using UnityEngine;
using System.Collections.Generic;

public class BackButtonRegister : MonoBehaviour 
{
	#region PROTECTED PROPERTIES
    
    //PROTECTED PROPERTIES
	protected static BackButtonRegister _instance;
	protected static bool _destroyed;

	protected List<IBackButtonListener> _listeners;

	#endregion
	#region GETTING/SETTING PROPERTIES

    //SINGLETON
	public static BackButtonRegister instance 
	{
		get 
		{
			// Once the instance is destroyed, this returns null instead of creating a new one.
			if(_destroyed)
				return null;

			if(_instance == null)
			{
				GameObject obj = new GameObject("BackButtonRegister");
				DontDestroyOnLoad(obj);
				_instance = obj.AddComponent<BackButtonRegister>();
			}

			return _instance;
		}
	}

	#endregion
	#region INITIALIZATION

    //INITIALIZE LIST OF LISTENNERS
	protected void Awake () 
	{
		_listeners = new List<IBackButtonListener>(10);
	}

	protected void OnDestroy()
	{
		_destroyed = true;
	}

	#endregion
	#region PUBLIC METHODS

    //INPUT LISTENING CLICK
	protected void Update() 
	{
		// Only the most recently registered listener receives Escape, so the list acts as a stack.
		if (Input.GetKeyDown (KeyCode.Escape) && _listeners.Count > 0)
			_listeners[_listeners.Count-1].OnBackButtonClicked();
	}

    //LOGIC FOR REGISTED CLICK EVENT
	public void RegisterListener(IBackButtonListener listener) 
	{
		//already contains the listener so we don't need to add
		if(_listeners.Contains(listener))
			return;

		// A duplicate registration returns early and keeps its original stack position.
		_listeners.Add(listener);
	}

    //LOGIC FOR UNREGISTING LISTENER
	public void UnRegisterListener(IBackButtonListener listener) 
	{
		int index = _listeners.IndexOf(listener);
		if(index < 0)
			return;

		_listeners.RemoveAt(index);
	}

	#endregion
}
