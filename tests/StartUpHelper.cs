/*
 * Resets the static state an earlier test's start left behind, then sets the frame rate and shader
 * level from the quality settings and initializes each service in a fixed sequence. Forget unhooks
 * the handlers that tie the services' events together and calls a Forget on each nested subclass.
 * Those subclasses derive from a service class only to reach its non-public static fields from
 * here, and no instance of them is ever made.
 */
using UnityEngine;

namespace Tests
{
	/// <summary>
	/// Starts the game's services as Initializer.Awake does behind its genuine check. Static
	/// "already initialized" flags and static event handlers outlive PlayerLoop.Reset, so they are
	/// cleared first and every test gets a fresh start.
	/// </summary>
	public static class StartUp
	{
		public static void Services()
		{
			// Must come first, so that flags and handlers left over from an earlier test are gone
			// before these Initialize calls run.
			Forget();

			Application.targetFrameRate = SZ3QualitySettings.framerate;
			Shader.globalMaximumLOD = SZ3QualitySettings.shaderLOD;

			GRCognito.Initialize();
			SZ3Analytics.Initialize();
			SZ3Dynamo.Initialize();
			InputManager.Initialize(2);
			_TEMP_Progress.Initialize();
			GRAds.Initialize();
			SZ3Friends.Initialize();
			SZ3IAP.Initialize();
			SFXManager.Initialize();
			GoKitLite.init();
			LevelUpdater.Initialize();
			SZ3Achievements.Initialize();
			SZ3Ads.Initialize();
		}

		// Undoes what an earlier start left behind (objects are gone already with PlayerLoop.Reset).
		static void Forget()
		{
			GRFacebook.onLoggedIn -= GRCognito.RefreshCreds;
			GRFacebook.onLoggedOut -= GRCognito.OnFacebookLoggedOut;
			GRCognito.onRefreshCreds -= SZ3Dynamo.RefreshFriendsData;
			SZ3Facebook.onFriendsRefreshed -= SZ3Dynamo.RefreshFriendsData;
			GRInAppPurchaseAndroid.UnInitialize();
			CognitoState.Forget();
			AnalyticsState.Forget();
			InputState.Forget();
			FriendsState.Forget();
			IAPState.Forget();
			PurchaseState.Forget();
			UpdaterState.Forget();
			AdsState.Forget();
			BackButtonState.Forget();
			// GetSetMethod(true) also returns a non-public setter, and the null target invokes it
			// statically. If the property is renamed, GetProperty returns null and this line
			// throws a NullReferenceException.
			typeof(SZ3Achievements).GetProperty("finishedInitialization").GetSetMethod(true).Invoke(null, new object[] { false });
		}

		class CognitoState : GRCognito
		{
			public static void Forget() { available = false; _onRefreshCreds = _onRefreshCredsFailed = null; }
		}

		class AnalyticsState : SZ3Analytics
		{
			public static void Forget()
			{
				_initialized = false;
				// The handler is removed through FocusState because _onApplicationFocus belongs to
				// EventSubscriber, and only a subclass of it can reach that field.
				FocusState.Remove(OnApplicationFocus);
			}
		}

		class FocusState : EventSubscriber
		{
			public static void Remove(System.Action<bool> listener) { _onApplicationFocus -= listener; }
		}

		class InputState : InputManager
		{
			public static void Forget() { _initialized = false; }
		}

		class FriendsState : SZ3Friends
		{
			public static void Forget()
			{
				SZ3Facebook.onUserRefreshed -= OnUserRefreshed;
				SZ3Facebook.onFriendsRefreshed -= OnFriendsRefreshed;
				SZ3Dynamo.onFriendsRefreshed -= OnScoresRefreshed;
				GRFacebook.onLoggedOut -= OnLoggedOut;
			}
		}

		class IAPState : SZ3IAP
		{
			public static void Forget()
			{
				initialized = false;
				GRInAppPurchase.OnProductsRequested -= OnProductsRequested;
				GRInAppPurchase.OnItemPurchased -= OnItemPurchased;
			}
		}

		class PurchaseState : GRInAppPurchase
		{
			/// <summary>
			/// The chained assignment sets all four flags to false.
			/// </summary>
			public static void Forget() { initialized = itemsLoaded = loadingItems = purchasingItem = false; }
		}

		class UpdaterState : LevelUpdater
		{
			public static void Forget() { _initialized = false; }
		}

		class AdsState : SZ3Ads
		{
			public static void Forget() { _paidUser = false; }
		}

		class BackButtonState : BackButtonRegister
		{
			public static void Forget() { _destroyed = false; }
		}
	}
}
