/*
 * Stores the promotion's on/off state, notification flag and last shown code in PlayerPrefs under
 * the three keys below, and caches a fetched code in a static field. `_promotionActive` gates
 * every getter and setter, so with it false nothing is written and the flags read as off.
 * currentCode falls back to the last code recorded as shown when none has been fetched yet.
 * shouldShowCodePopup compares that recorded code with currentCode to decide whether a newer code
 * still needs showing.
 */
using UnityEngine;
using System;

public class DyingLightReskin
{
	public const string isActiveKey = "DyingLightIsActive";
	public const string shouldShowNotificationKey = "DyingLightHasSeenNotification";
	public const string previousShownCodeKey = "DyingLightPreviousCode";
	
	/// <summary>
	/// Filled only by OnRetreivedCode with a non-empty result.
	/// </summary>
	protected static string _currentCode;
	
	protected static bool _promotionActive = true;

	public static event Action<bool> onActiveChanged;

	public static string currentCode
	{
		get
		{
			// No code is offered unless the promotion and player toggle are on and currentLevel is
			// at least 3.
			if(!_promotionActive || !isActive || _TEMP_Progress.progress.currentLevel < 3)
			{
				return null;
			}

			if(string.IsNullOrEmpty(_currentCode))
			{
				return PlayerPrefs.GetString(previousShownCodeKey, string.Empty);
			}
			else
			{
				return _currentCode;
			}
		}
	}

	public static bool shouldShowNotification
	{
		get
		{
			// Defaults to 1, so the notification shows until something sets this false.
			return PlayerPrefs.GetInt(shouldShowNotificationKey, 1) == 1 && _promotionActive;
		}
		set
		{
			if(!_promotionActive)
			{
				return;
			}

			PlayerPrefs.SetInt(shouldShowNotificationKey, value ? 1 : 0);
		}
	}
	
	public static bool shouldShowCodePopup
	{
		get
		{
			// If nothing has been fetched, currentCode returns the stored value itself, so the
			// comparison below is equal and no popup is requested.
			if(string.IsNullOrEmpty(currentCode))
			{
				return false;
			}

			return PlayerPrefs.GetString(previousShownCodeKey, string.Empty) != currentCode;
		}
		set
		{
			if(string.IsNullOrEmpty(currentCode))
			{
				return;
			}

			// Setting false records the current code as seen; setting true clears the record so
			// the popup shows again.
			if(!value)
			{
				PlayerPrefs.SetString(previousShownCodeKey, currentCode);
			}
			else
			{
				PlayerPrefs.SetString(previousShownCodeKey, string.Empty);
			}
		}
	}

	public static bool isActive
	{
		get
		{
			// Reads as false outside play mode, whatever PlayerPrefs holds.
			if(!Application.isPlaying)
			{
				return false;
			}

			return PlayerPrefs.GetInt(isActiveKey, 0) == 1 && _promotionActive;
		}
		set
		{
			if(!_promotionActive)
			{
				return;
			}

			if(!Application.isPlaying)
			{
				return;
			}

			// Only a real change writes PlayerPrefs and fires onActiveChanged.
			if(isActive == value)
			{
				return;
			}

			PlayerPrefs.SetInt(isActiveKey, value ? 1 : 0);
			if(onActiveChanged != null)
			{
				onActiveChanged.Invoke(value);
			}
		}
	}

	public static void GetCode()
	{
		if(!_promotionActive)
		{
			return;
		}

		// OnRetreivedCode is the callback that receives the result.
		Lambda_DLPromoCodes.Invoke(OnRetreivedCode);
	}
	
	protected static void OnRetreivedCode(string result)
	{
		if(string.IsNullOrEmpty(result))
		{
			return;
		}
		
		_currentCode = result;
	}
}
