/*
 * Runs Heyzap incentivized video ads. Initialize starts the SDK, registers OnAdShown as the
 * display listener and fetches the first ad. ShowVideoAd stores the caller's callback and shows an
 * ad. OnAdShown then reports the result through that callback, starts the next fetch after each
 * finished view, and mutes the game's audio while ad audio plays. The fetchingAd flag is true from
 * a fetch request until the SDK reports the fetch as available or failed.
 */
using System;

public class GRAds {
	public static event Action<bool> onGameSoundToggled;

	public static bool videoAvailable {
		get {
			return Heyzap.HZIncentivizedAd.isAvailable();
		}
	}

	public static bool fetchingAd {
		get;
		protected set;
	}

	protected static Action<bool, bool> _adShownCallback;

	protected static float _previousVolume;

	public static void Initialize ()
	{
		Heyzap.HeyzapAds.start ( "YOUR_HEYZAP_PUBLISHER_ID",  Heyzap.HeyzapAds.FLAG_NO_OPTIONS  );

		// set the display listener
		Heyzap.HZIncentivizedAd.setDisplayListener ( OnAdShown );

		Heyzap.HZIncentivizedAd.fetch ();

		fetchingAd = true;
	}

	/// <summary>
	/// With no ad loaded, the callback gets (false, false) at once and nothing is stored. Otherwise
	/// only the latest callback is kept until OnAdShown reports back.
	/// </summary>
	public static void ShowVideoAd ( Action<bool, bool> callback )
	{
		if ( !Heyzap.HZIncentivizedAd.isAvailable () ) {
			if ( callback != null ) {
				callback ( false, false );
			}

			return;
		}

		_adShownCallback = callback;

		Heyzap.HZIncentivizedAd.show ();
	}

	protected static void OnAdShown ( string adState, string adTag )
	{
		if ( adState == "failed" ) {
			string title = Language.Get ( "CLAIM_REWARD" );
			string msg = Language.Get ( "REWARD_ERROR" );
			string okay = Language.Get ( "OK" );

			EtceteraAndroid.showAlert( title, msg, okay );

			// The stored callback is cleared before it is invoked. A callback that calls
			// ShowVideoAd again can then store its new callback without having it wiped.
			Action<bool, bool> cb = _adShownCallback;

			_adShownCallback = null;

			if ( cb != null ) {
				cb ( false, false );
			}
		} else if ( adState == "available" ) {
			fetchingAd = false;
		} else if ( adState == "fetch_failed" ) {
			fetchingAd = false;
		} else if ( adState == "incentivized_result_complete" ) {
			// A finished view starts the next fetch right away, so another ad can become
			// available.
			Heyzap.HZIncentivizedAd.fetch ();

			fetchingAd = true;

			Action<bool, bool> cb = _adShownCallback;

			_adShownCallback = null;

			if ( cb != null ) {
				cb ( true, true );
			}

		} else if ( adState == "incentivized_result_incomplete" ) {
			Heyzap.HZIncentivizedAd.fetch ();

			fetchingAd = true;

			Action<bool, bool> cb = _adShownCallback;

			_adShownCallback = null;

			if ( cb != null ) {
				cb ( false, true );
			}

		} else if ( adState == "audio_starting" ) {
			// The current listener volume is saved so that audio_finished restores the level the
			// game had, not full volume.
			_previousVolume = UnityEngine.AudioListener.volume;
			UnityEngine.AudioListener.volume = 0f;

			if ( onGameSoundToggled != null ) {
				onGameSoundToggled ( false );
			}
		} else if ( adState == "audio_finished" ) {
			UnityEngine.AudioListener.volume = _previousVolume;

			if ( onGameSoundToggled != null ) {
				onGameSoundToggled ( true );
			}
		}
	}

}
