/*
 * Runs Heyzap interstitial ads at four placements: startup, next level, restart and main menu.
 * When paidUser is set, each tag gets a "_PaidUser" suffix, so paid and unpaid users fetch
 * separate placements. Changing paidUser refetches all four. The three in-game placements share
 * one play counter and show an ad only every SHOW_ADS_PLAYS calls, or when forced, and only if an
 * ad is loaded. Time.timeScale is set to 0 while an ad shows and back to 1 when it hides or fails,
 * and that placement is then refetched. Game audio is muted and restored around ad audio.
 */
using System;
using UnityEngine;
using Heyzap;

public class SZ3Ads {
	public static event Action<bool> onGameSoundToggled;

	private const int SHOW_ADS_PLAYS = 2;
	protected static bool _paidUser;

	public static bool paidUser {
		get {
			return _paidUser;
		}

		set {
			// Setting the same value does nothing, so no redundant fetches are made.
			if ( _paidUser == value ) {
				return;
			}

			_paidUser = value;

			HZInterstitialAd.Fetch ( GetTag ( "StartUp" ) );
			HZInterstitialAd.Fetch ( GetTag ( "NextLevel" ) );
			HZInterstitialAd.Fetch ( GetTag ( "RestartLevel" ) );
			HZInterstitialAd.Fetch ( GetTag ( "MainMenu" ) );
		}
	}
		
	protected static float _previousVolume;

	public static void Initialize ()
	{
		Debug.Log ( "Initialize" );

		_playCounter = 0;
		HZInterstitialAd.SetDisplayListener ( AdListener );

		HZInterstitialAd.Fetch ( GetTag ( "StartUp" ) );
		HZInterstitialAd.Fetch ( GetTag ( "NextLevel" ) );
		HZInterstitialAd.Fetch ( GetTag ( "RestartLevel" ) );
		HZInterstitialAd.Fetch ( GetTag ( "MainMenu" ) );
	}

	public static void Startup ()
	{
		Debug.Log ( "Startup" );

		// The first launch only records the key, so startup ads begin from the second launch.
		if ( PlayerPrefs.HasKey ( "adsfirststart" ) ) {
			HZShowOptions options  = new HZShowOptions ();
			options.Tag = GetTag ( "StartUp" );

			HZInterstitialAd.ShowWithOptions ( options );
		} else {
			PlayerPrefs.SetInt ( "adsfirststart", 1 );
		}
	}

	public static bool NextLevel ( bool force = false )
	{
		Debug.Log ( "Next Level" );

		return ShowInGameAd ( GetTag ( "NextLevel" ), force );
	}

	public static bool RestartLevel ( bool force = false )
	{
		Debug.Log ( "Restart Level" );

		return ShowInGameAd ( GetTag ( "RestartLevel" ), force );
	}

	public static bool ReturnToMenu ( bool force = false )
	{
		Debug.Log ( "Return to Menu" );

		return ShowInGameAd ( GetTag ( "MainMenu" ), force );
	}

	/// <summary>
	/// Example: the counter starts at 0. NextLevel raises it to 1 and shows nothing. RestartLevel
	/// raises it to 2, and if an ad is loaded it shows and the counter resets to 0. If no ad is
	/// loaded, the counter stays above the threshold, so the next call shows one once available.
	/// force jumps the counter straight to the threshold.
	/// </summary>
	private static bool ShowInGameAd ( string location, bool force )
	{
		if ( force ) {
			_playCounter = SHOW_ADS_PLAYS;
		} else {
			_playCounter++;
		}

		if ( _playCounter >= SHOW_ADS_PLAYS && HZInterstitialAd.IsAvailable ( location ) ) {
			_playCounter = 0;

			HZShowOptions options  = new HZShowOptions ();
			options.Tag = location;

			HZInterstitialAd.ShowWithOptions ( options );

			// The game is paused immediately, before the SDK's "show" event arrives.
			Time.timeScale = 0f;

			return true;
		}

		return false;
	}

	protected static void AdListener ( string adState, string adTag )
	{
		if ( adState.Equals ( "show" ) ) {
			Time.timeScale = 0f;
		}

		if ( adState.Equals ( "hide" ) ) {
			// A placement is refetched only when no ad is left for that tag.
			if ( !HZInterstitialAd.IsAvailable ( adTag ) ) {
				HZInterstitialAd.Fetch ( adTag );
			}

			Time.timeScale = 1f;
		}

		if ( adState.Equals ( "click" ) ) {
		}

		if ( adState.Equals ( "failed" ) ) {
			if ( !HZInterstitialAd.IsAvailable ( adTag ) ) {
				HZInterstitialAd.Fetch ( adTag );
			}

			Time.timeScale = 1f;
		}

		if ( adState.Equals ( "available" ) ) {

		}

		if ( adState.Equals ( "Fetch_failed" ) ) {

		}

		if ( adState.Equals ( "audio_starting" ) ) {
			_previousVolume = AudioListener.volume;
			AudioListener.volume = 0f;

			if ( onGameSoundToggled != null ) {
				onGameSoundToggled ( false );
			}
		}

		if ( adState.Equals ( "audio_finished" ) ) {
			AudioListener.volume = _previousVolume;

			if ( onGameSoundToggled != null ) {
				onGameSoundToggled ( true );
			}
		}
	}

	protected static string GetTag ( string baseTag )
	{
		// The suffix keeps paid-user placements apart from the default ones under the same base
		// name.
		if ( !_paidUser ) {
			return baseTag;
		}

		return baseTag + "_PaidUser";
	}

	private static int _playCounter;
}
