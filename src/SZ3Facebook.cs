/*
 * Provides a static social layer over GRFacebook and the Facebook Unity SDK, holding the current
 * user, friend and app-request lists and a remote image manager. Initialize resets that state,
 * opens a local file for friend request times, subscribes to GRFacebook's login events and then
 * initializes GRFacebook. Most API, dialogue, messaging and callback methods have empty bodies, so
 * the lists stay empty and this class never raises the refresh events. The lookups return null.
 */
using System;
using System.Collections.Generic;
using Facebook.Unity;
using UnityEngine;

public class SZ3Facebook
{
    #region Object Data
    public const string fileName = "TheAntiSocialNetwork";
    
    public const string lifeId = "YOUR_LIFE_OBJECT_ID";
    public const string requestedFriendsKey = "requestedFriends";

    /// <summary>
    /// One Graph request fetches profile fields, up to 100 friends with their own fields, and up to
    /// 100 app requests. The two queries below fetch the friends or requests part alone.
    /// </summary>
    public const string userDataQuery = "/me?fields=id,first_name,last_name,picture,gender,friends.limit(100).fields(id,first_name,last_name,picture),apprequests.limit(100)";
    public const string userFriendsQuery = "/me?fields=friends.limit(100).fields(id,first_name,last_name,picture)";
    public const string userRequestsQuery = "/me?fields=apprequests.limit(100)";

    /// <summary>
    /// Field suffix matching the per-friend fields of the queries above.
    /// </summary>
    public const string userFields = "?fields=id,first_name,last_name,picture";
    #endregion

    #region Public Properties
    public static SZ3FacebookUser user;
    // Empty until Initialize: the lists are read by the UI and SZ3Dynamo even when nothing starts this layer.
    public static List<SZ3FacebookUser> facebookFriends = new List<SZ3FacebookUser>(10);
    public static List<SZ3FacebookRequest> facebookRequests = new List<SZ3FacebookRequest>(10);

    public static RemoteImageManager imageManager;
    #endregion

    #region Protected Properties
    protected static bool _refreshing;
    protected static string _loginSource;
    protected static ObfuscatedFile _friendRequestTimes;
    #endregion

    #region Events
    public static event Action onUserRefreshed;
    public static event Action onFriendsRefreshed;
    public static event Action onRequestsRefreshed;
    #endregion

    #region Initialization
    public static void Initialize()
    {
        user = new SZ3FacebookUser();

        // New list instances replace the ones created at field initialization, so references taken
        // before Initialize keep pointing at the old, empty lists.
        facebookFriends = new List<SZ3FacebookUser>(10);
        facebookRequests = new List<SZ3FacebookRequest>(10);

        _friendRequestTimes = new ObfuscatedFile(fileName);

        imageManager = new RemoteImageManager();

        // Handlers are attached before GRFacebook.Initialize, so any of these events it raises
        // during initialization is already handled. Calling Initialize again adds each handler a
        // second time.
        GRFacebook.onInitialized += OnInitialized;
        GRFacebook.onLoggedIn += OnLoggedIn;
        GRFacebook.onLoggedInFailed += OnLoggedInFailed;
        GRFacebook.onLoggedInCancelled += OnLoggedInCancelled;
        GRFacebook.onLoggedOut += OnLoggedOut;
        GRFacebook.onUpdatedPermissions += OnRequestPermissions;

        GRFacebook.Initialize();
    }
    #endregion

    #region Facebook API
    /// <summary>
    /// Save through CheckEnterFromRequest have empty bodies: calling them changes no state and
    /// raises nothing.
    /// </summary>
    public static void Save()
    {
    }

    public static void Login(string source)
    {
    }

    public static void Logout()
    {
    }

    public static void RefreshUserData()
    {
    }

    public static void RefreshUserFriends()
    {
    }

    public static void RefreshUserRequests()
    {
    }
    #endregion

    #region Facebook Dialogues
    public static void InviteFriendsDialogue(string path)
    {
    }

    public static void Invite3FriendsDialogue(Action onInviteSuccess, Action onInviteFailed, string path)
    {
    }

    public static void SendLivesDialogue()
    {
    }

    public static void RequestLivesDialogue()
    {
    }
    #endregion

    #region Messaging
    public static void SendLife(string userId)
    {
    }

    public static void RequestLife(string userId)
    {
    }

    public static void SendLives(List<SZ3FacebookUser> users)
    {
    }

    public static void RequestLives(List<SZ3FacebookUser> users)
    {
    }

    public static void CheckEnterFromRequest()
    {
    }
    #endregion

    #region Friend Requests
    public static void AcceptRequest(SZ3FacebookRequest request)
    {
        // Only logs the request id; the request stays in facebookRequests.
        Debug.Log("Accepting request: " + request.id);
    }

    public static void AcceptAllRequests()
    {
    }

    public static void DeleteRequest(SZ3FacebookRequest request)
    {
        Debug.Log("Deleting request: " + request.id);
    }

    public static void DeleteAllRequests()
    {
    }
    #endregion

    #region Data
    public static void RefreshUser(SZ3FacebookUser refreshingUser)
    {
    }

    public static SZ3FacebookUser FindUser(string id)
    {
        // Returns null for every id, whatever the lists hold.
        return null;
    }

    public static SZ3FacebookRequest FindRequest(string id)
    {
        return null;
    }
    #endregion

    #region Facebook Callbacks
    protected static void OnInitialized()
    {
    }

    protected static void OnLoggedIn()
    {
    }

    protected static void OnLoggedInFailed()
    {
    }

    protected static void OnLoggedInCancelled()
    {
        // Only a cancelled login clears the stored source.
        _loginSource = null;
    }

    protected static void OnLoggedOut()
    {
    }

    protected static void OnRefreshUserData(IResult result)
    {
    }

    protected static void OnRefreshUserFriends(IResult result)
    {
    }

    protected static void OnRefreshUserRequests(IResult result)
    {
    }
        
    protected static void RefreshFriends(Dictionary<string, object> friendsData)
    {
    }

    protected static void RefreshRequests(Dictionary<string, object> requestsData)
    {
    }

    protected static void OnSendLives(IResult result)
    {
    }

    protected static void OnRequestLives(IResult result)
    {
    }

    protected static void OnGetDeepLink(IResult result)
    {
        // Logs the error and raw result text; no deep link is acted on.
        Debug.Log("Got Deep Link: Error: " + result.Error + "Text: " + result.RawResult);
    }

    protected static void OnAcceptRequest(SZ3FacebookRequest request, IResult result)
    {
    }

    protected static void OnDeleteRequest(SZ3FacebookRequest request, IResult result)
    {
    }

    protected static void OnRequestPermissions()
    {
    }
    #endregion
}
