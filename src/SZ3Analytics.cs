using System;
using System.Collections.Generic;

using UnityEngine;

using Amazon;
using Amazon.Runtime;
using Amazon.CognitoIdentity;
using Amazon.MobileAnalytics.MobileAnalyticsManager;

public class SZ3Analytics
{
    public const string
        surveyEvent = "survey",
        levelEvent = "played_level",
        levelSingleEvent = "played_single_level",
        winEvent = "won_level",
        continueEvent = "use_continue",
        rewindEvent = "use_rewind",
        levelGroupEvent = "set_level_group",
        facebookLoginEvent = "facebook_login",
        zombiesKilledEvent = "zombies_killed",
        goldPurchasedEvent = "gold_bought",
        goldSpentEvent = "gold_spent",
        rewardClaimedEvent = "reward_claimed",
        facebookInviteFriendsEvent = "invite_friends",
        facebookRequestLivesEvent = "request_lives",
        gateUnlockedEvent = "gate_unlocked",
        themeChosenEvent = "theme_chosen";

    protected static bool _initialized = false;
    protected static MobileAnalyticsManager _amazonAnalyticsManager;
    protected static bool _sessionPaused = false;

#if !UNITY_IOS && !UNITY_ANDROID || UNITY_EDITOR
	protected static string apiKey = "YOUR_FLURRY_EDITOR_API_KEY";
#else
    protected static string apiKey = "YOUR_FLURRY_API_KEY";
#endif

    //Initialize all the analytics protocols
    public static void Initialize()
    {
        //Multiple calls to Initialize are safely ignored
        if (_initialized)
        {
            return;
        }
        _initialized = true;

        //Create an Amazon analytics event manager
        _amazonAnalyticsManager = MobileAnalyticsManager.GetOrCreateInstance(
            GRCognito.credentials,
            RegionEndpoint.USEast1,
            "YOUR_MOBILE_ANALYTICS_APP_ID");

        //Pause and resume the Amazon session on focus
        EventSubscriber.AddOnApplicationFocusListener(OnApplicationFocus);

        //Start the Flurry session, which lasts for the whole application
        GRFlurryAndroid.OnStartSession(apiKey);
    }

    //To keep track of level information even after completion or failure
    public static void FinishLevelEvent(bool firstWin, int levelIndex, bool finished, float completion, float fooCompletion, float unbiasedCompletion, int continues, int rewinds, float time, ulong path, int zombiesKilled, int foo_95Attempts, int attempts)
    {
        //Shared analytics
        var parameters = new Dictionary<string, object>(10);

        //Level information
        parameters.Add("level_id", levelIndex.ToString());
        parameters.Add("level_foo_95", (fooCompletion >= 0.95f ? "true" : "false"));
        parameters.Add("level_completion", Mathf.RoundToInt(completion * 100.0f));
        parameters.Add("level_unbiased_completion", Mathf.RoundToInt(unbiasedCompletion * 100.0f));

        if (finished)
        {
            parameters.Add("level_result", (fooCompletion >= 1.0f ? "won" : "lost"));
        }
        else
        {
            parameters.Add("level_result", "quit");
        }

        //Losing information, since it is easier to balance the level around.
        parameters.Add("level_continues", continues);
        parameters.Add("level_rewinds", rewinds);

        parameters.Add("level_time", time);
        parameters.Add("event_path", path.ToString());

        parameters.Add("level_enemies_killed", zombiesKilled);

        if (firstWin)
        {
            parameters.Add("level_foo_95_factor", Mathf.Round((float)attempts / (float)foo_95Attempts * 10.0f) * 0.1f);
            parameters.Add("level_attempts", attempts);
        }

        //Transfert values
        var flurryParameters = new Dictionary<string, string>(parameters.Count);

        //Create an Amazon event
        var amazonEvent = new CustomEvent(levelEvent);

        ConvertParameters(parameters, flurryParameters, amazonEvent);
        AddPlayerStateParameters(amazonEvent);

        //Amazon Analytics
        _amazonAnalyticsManager.RecordEvent(amazonEvent);
    }

    public static void FinishSingleLevelEvent(int levelId, bool finished, float fooCompletion, float time)
    {
        //Shared analytics
        var parameters = new Dictionary<string, object>(10);

        //Level information
        parameters.Add("level_id", levelId.ToString());

        if (finished)
        {
            parameters.Add("level_result", (fooCompletion >= 1.0f ? "won" : "lost"));
        }
        else
        {
            parameters.Add("level_result", "quit");
        }

        parameters.Add("level_time", time);

        //Transfert values
        var flurryParameters = new Dictionary<string, string>(parameters.Count);

        //Create an Amazon event
        var amazonEvent = new CustomEvent(levelSingleEvent);

        ConvertParameters(parameters, flurryParameters, amazonEvent);
        AddPlayerStateParameters(amazonEvent);

        //Amazon Analytics
        _amazonAnalyticsManager.RecordEvent(amazonEvent);
    }

    //To get more information about continues given
    public static void ContinueEvent(int levelIndex, float completion, bool tutorial, ulong path)
    {
        //Shared analytics
        var parameters = new Dictionary<string, object>(10);

        parameters.Add("level_id", levelIndex.ToString());
        parameters.Add("level_completion", Mathf.RoundToInt(completion * 100.0f));
        parameters.Add("tutorial_active", (tutorial ? "true" : "false"));
        parameters.Add("event_path", path.ToString());

        var flurryParameters = new Dictionary<string, string>(parameters.Count);
        var amazonEvent = new CustomEvent(continueEvent);

        ConvertParameters(parameters, flurryParameters, amazonEvent);
        AddPlayerStateParameters(amazonEvent);

        _amazonAnalyticsManager.RecordEvent(amazonEvent);
    }

    //To get more information about the use of rewinds
    public static void RewindEvent(int levelIndex, int shot, float completion, bool tutorial, int pathPoint)
    {
        //Shared analytics
        var parameters = new Dictionary<string, object>(10);

        //Level information
        parameters.Add("level_id", levelIndex.ToString());
        parameters.Add("event_path", shot.ToString());
        parameters.Add("level_completion", Mathf.RoundToInt(completion * 100.0f));
        parameters.Add("tutorial_active", (tutorial ? "true" : "false"));

        var flurryParameters = new Dictionary<string, string>(parameters.Count);
        var amazonEvent = new CustomEvent(rewindEvent);

        ConvertParameters(parameters, flurryParameters, amazonEvent);
        AddPlayerStateParameters(amazonEvent);

        //Amazon report
        _amazonAnalyticsManager.RecordEvent(amazonEvent);
    }

    //To send information about IAP purchases
    public static void PurchaseEvent(int amountPurchased, string productId, decimal price, string currency, string receipt, string signature, string transactionID, string event_path)
    {
        //store only tracked on Android and iOS
        string store = "unknown";
#if UNITY_ANDROID
        store = "google";
#elif UNITY_IOS
		store = "apple";
#endif

        GRInAppPurchaseLambda.Invoke("IAP_Validate", transactionID, receipt, signature, ((resultCallback) => {

            var monetizationEvent = new MonetizationEvent();

            monetizationEvent.Quantity = amountPurchased;
            monetizationEvent.ItemPrice = (double)price;
            monetizationEvent.ProductId = productId;
            monetizationEvent.Store = store;
            monetizationEvent.TransactionId = transactionID;
            monetizationEvent.Currency = currency;
            monetizationEvent.AddAttribute("iap_validation", "" + resultCallback);
            monetizationEvent.AddAttribute("event_path", event_path);

            AddPlayerStateParameters(monetizationEvent);

            //Amazon report
            _amazonAnalyticsManager.RecordEvent(monetizationEvent);
        }));
    }

    //On Facebook login to keep track of the conversion
    public static void FacebookLoginEvent(string path, int friendCount)
    {
        //Shared analytics
        var parameters = new Dictionary<string, object>(10);

        parameters.Add("event_path", path);
        parameters.Add("social_amount", friendCount);

        //Transfert values
        var flurryParameters = new Dictionary<string, string>(parameters.Count);

        //Create an Amazon event
        var amazonEvent = new CustomEvent(facebookLoginEvent);

        ConvertParameters(parameters, flurryParameters, amazonEvent);
        AddPlayerStateParameters(amazonEvent);

        //Amazon Analytics
        _amazonAnalyticsManager.RecordEvent(amazonEvent);
    }

    public static void ZombiesKilledEvent(int amount)
    {
        //Shared analytics
        var parameters = new Dictionary<string, object>(10);

        parameters.Add("amount", amount);

        //Transfert values
        var flurryParameters = new Dictionary<string, string>(parameters.Count);

        GRFlurryAndroid.LogEventWithParameters(zombiesKilledEvent, flurryParameters, false);
    }

    public static void GoldSpentEvent(int amountSpent, int totalAmount, int levelIndex, int livesRemaining, string path)
    {
        //Shared analytics
        var parameters = new Dictionary<string, object>(10);

        parameters.Add("item_cost", amountSpent);
        parameters.Add("event_path", path);

        //Convertir les valeurs
        var flurryParameters = new Dictionary<string, string>(parameters.Count);

        //Create an Amazon event
        var amazonEvent = new CustomEvent(goldSpentEvent);

        ConvertParameters(parameters, flurryParameters, amazonEvent);
        AddPlayerStateParameters(amazonEvent);

        //Amazon Analytics
        _amazonAnalyticsManager.RecordEvent(amazonEvent);
    }

    public static void RewardClaimedEvent(int rewardIndex, int rewardAmount, int totalGoldAmount, int levelIndex, int livesRemaining)
    {
        //Shared analytics
        var parameters = new Dictionary<string, object>(10);

        parameters.Add("event_path", rewardIndex.ToString());
        parameters.Add("reward_amount", rewardAmount);

        //Convertir les valeurs
        var flurryParameters = new Dictionary<string, string>(parameters.Count);

        //Create an Amazon event
        var amazonEvent = new CustomEvent(rewardClaimedEvent);

        ConvertParameters(parameters, flurryParameters, amazonEvent);
        AddPlayerStateParameters(amazonEvent);

        //Amazon Analytics
        _amazonAnalyticsManager.RecordEvent(amazonEvent);
    }

    public static void FacebookInviteFriendsEvent(int amount, string path)
    {
        //Shared analytics
        var parameters = new Dictionary<string, object>(10);

        parameters.Add("social_amount", amount);
        parameters.Add("event_path", path);

        //Transfert values
        var flurryParameters = new Dictionary<string, string>(parameters.Count);

        //Create an Amazon event
        var amazonEvent = new CustomEvent(facebookInviteFriendsEvent);

        ConvertParameters(parameters, flurryParameters, amazonEvent);
        AddPlayerStateParameters(amazonEvent);

        //Amazon Analytics
        _amazonAnalyticsManager.RecordEvent(amazonEvent);
    }

    public static void FacebookRequestLivesEvent(int livesRemaining)
    {
        //Shared analytics
        var parameters = new Dictionary<string, object>(10);

        //Transfert values
        var flurryParameters = new Dictionary<string, string>(parameters.Count);

        //Create an Amazon event
        var amazonEvent = new CustomEvent(facebookRequestLivesEvent);

        ConvertParameters(parameters, flurryParameters, amazonEvent);
        AddPlayerStateParameters(amazonEvent);

        //Amazon Analytics
        _amazonAnalyticsManager.RecordEvent(amazonEvent);
    }

    public static void GateUnlockedEvent(int levelIndex, string unlockType)
    {
    }

    public static void SetGender(string gender)
    {
        GRFlurryAndroid.SetGender(gender);
    }

    public static void ThemeChosenEvent(string theme)
    {
        var amazonEvent = new CustomEvent(themeChosenEvent);
        amazonEvent.AddAttribute("theme", theme);
        AddPlayerStateParameters(amazonEvent);
        _amazonAnalyticsManager.RecordEvent(amazonEvent);
    }
    #region Helpers


    //Playing with the pause and run of the Amazon session depending on whether the application is focused or not
    protected static void OnApplicationFocus(bool focused)
    {
        if (focused)
        {
            if (_sessionPaused)
            {
                _amazonAnalyticsManager.ResumeSession();
                _sessionPaused = false;
            }
        }
        else
        {
            _amazonAnalyticsManager.PauseSession();
            _sessionPaused = true;
        }
    }

    //Converts a dictionnary from the analytics "standard" to Flurry and Amazon dictionnaries
    protected static void ConvertParameters(Dictionary<string, object> parameters, Dictionary<string, string> flurryParameters, CustomEvent amazonEvent)
    {
        //Convert the shared analytics
        foreach (KeyValuePair<string, object> entry in parameters)
        {
            flurryParameters.Add(entry.Key, entry.Value.ToString());
            Type type = entry.Value.GetType();
            if (type == typeof(int))
            {
                amazonEvent.AddMetric(entry.Key, (int)entry.Value);
            }
            if (type == typeof(float))
            {
                amazonEvent.AddMetric(entry.Key, (float)entry.Value);
            }
            amazonEvent.AddAttribute(entry.Key, entry.Value.ToString());
        }
    }


    //Ajoute les valeurs même entre différentes plate-formes
    protected static void AddPlayerStateParameters(CustomEvent amazonEvent)
    {
        amazonEvent.AddMetric("playerstate_currency", _TEMP_Progress.progress.gold.amount);
        amazonEvent.AddMetric("playerstate_lives", _TEMP_Progress.energy.energy);
        if (!string.IsNullOrEmpty(_TEMP_Progress.levelsDirectory.levelGroup))
        {
            amazonEvent.AddAttribute("playerstate_group", _TEMP_Progress.levelsDirectory.levelGroup);
        }
        amazonEvent.AddMetric("playerstate_stars", _TEMP_Progress.levelsDirectory.stars);
        amazonEvent.AddAttribute("playerstate_fblogin", GRFacebook.loggedIn.ToString());
        amazonEvent.AddAttribute("playerstate_level", _TEMP_Progress.progress.currentLevel.ToString());
        amazonEvent.AddAttribute("playerstate_id", SystemInfo.deviceUniqueIdentifier);
    }
    #endregion //Helpers
}
