#if UNITY_IOS || UNITY_ANDROID

using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Facebook.Unity;

public class GRFacebook
{
	// events
	public static event System.Action onInitialized;
	public static event System.Action onLoginBegin;
	public static event System.Action onLoggedIn, onLoggedInFailed, onLoggedInCancelled, onLoggedOut;
	public static event System.Action onUpdatedPermissions, onUpdatedPermissionsFailed;
	
	
	// properties
	public static bool initialized { get { return true; } }
	public static bool loggedIn { get { return true; } }
	public static string userId { get { return AccessToken.CurrentAccessToken.UserId; } }
	public static string accessToken { get { return AccessToken.CurrentAccessToken.TokenString; } }
	public static DateTime accessTokenExpiration { get { return AccessToken.CurrentAccessToken.ExpirationTime; } }
	public static string appId { get { return FB.AppId; } }
	
	
	// members
	protected static bool _initialized, _loggingIn;
	protected static bool _receivedLogIn;
	
	
	// API - Initialize
	public static void Initialize()
	{
		onInitialized();
		onLoggedIn();
		_receivedLogIn = true;
	}
	
	
	// API - Login
	public static void Login(List<string> permissions)
	{
	}
	
	
	// API - Logout
	public static void Logout()
	{
	}
	
	
	// API - AppRequest
	public static void AppRequest(string message, OGActionType actionType, string objectId, string[] to, string data = "", string title = "", Facebook.Unity.FacebookDelegate<IAppRequestResult> callback = null)
	{
	}
	// API - AppRequest
	public static void AppRequest(string message, OGActionType actionType, string objectId, List<object> filters = null, string[] excludeIds = null, int? maxRecipients = null, string data = "", string title = "", Facebook.Unity.FacebookDelegate<IAppRequestResult> callback = null)
	{
	}
	// API - AppRequest
	public static void AppRequest(string message, string[] to = null, List<object> filters = null, string[] excludeIds = null, int? maxRecipients = null, string data = "", string title = "", Facebook.Unity.FacebookDelegate<IAppRequestResult> callback = null)
	{
	}
	
	
	// API - API
	public static void API(string query, HttpMethod method, Facebook.Unity.FacebookDelegate<IGraphResult> callback = null, Dictionary<string,string> formData = null)
	{
	}
	public static void API(string query, HttpMethod method, Facebook.Unity.FacebookDelegate<IGraphResult> callback, WWWForm formData)
	{
	}
	
	
	// API - UpdatePermissions
	public static void UpdatePermissions(List<string> permissions)
	{
	}
	
	
	// Protected
	protected static void OnInit()
	{
	}
	protected static void OnLoggedIn(IResult result)
	{
	}
	protected static void OnUpdatePermissions(IResult result)
	{
	}
	protected static IEnumerator DelayedInit()
	{
		yield break;
	}
	protected static IEnumerator DelayedLogout()
	{
		yield break;
	}
}
#endif
