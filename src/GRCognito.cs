/*
 * Static holder for Cognito credentials and the sync manager. Initialize must run first: it builds
 * both and subscribes to GRFacebook login and logout. A login triggers RefreshCreds, which adds
 * the Facebook token and fetches credentials asynchronously. OnRefreshCreds then marks the service
 * available or raises the failure event. A logout clears the credentials and marks the service
 * unavailable.
 */
using Amazon;
using Amazon.CognitoIdentity;
using Amazon.CognitoSync.SyncManager;
using Amazon.Runtime;
using System;
using UnityEngine;

public class GRCognito
{
    protected static CognitoSyncManager			_syncManager;
    /// <summary>
    /// Stays false until a credential refresh succeeds, and is reset to false on logout.
    /// </summary>
    public static bool							available					{ get; protected set; }
    public static CognitoAWSCredentials			credentials					{ get; protected set; }
    protected static Action						_onRefreshCreds;
    public static event Action					onRefreshCreds
	{
		add { _onRefreshCreds += value; }
		remove { _onRefreshCreds -= value; }
	} 
    protected static Action						_onRefreshCredsFailed;
    public static event Action					onRefreshCredsFailed
	{
		add { _onRefreshCredsFailed += value; }
		remove { _onRefreshCredsFailed -= value; }
	} 

    public static void Initialize()
    {
        credentials = new CognitoAWSCredentials("YOUR_COGNITO_IDENTITY_POOL_ID", RegionEndpoint.USEast1);
        _syncManager = new CognitoSyncManager(credentials, RegionEndpoint.USEast1);
        GRFacebook.onLoggedIn += RefreshCreds;
        GRFacebook.onLoggedOut += OnFacebookLoggedOut;
    }

    public static Dataset OpenOrCreateDataset(string name)
    {
        return _syncManager.OpenOrCreateDataset(name);
    }

    public static void SetFacebookToken()
    {
        if (!GRFacebook.loggedIn)
            return;

        // Clearing first keeps cached credentials or an identity from an earlier login from being
        // reused with the new token.
        credentials.ClearCredentials();
        credentials.ClearIdentityCache();
        credentials.AddLogin("graph.facebook.com", GRFacebook.accessToken);
    }

    public static void RefreshCreds()
    {
        if (!GRFacebook.loggedIn)
            return;

        SetFacebookToken();

        credentials.GetCredentialsAsync(OnRefreshCreds, null);
    }

    public static void OnFacebookLoggedOut()
    {
        credentials.ClearCredentials();
        credentials.ClearIdentityCache();
        available = false;
    }

    protected static void OnRefreshCreds(AmazonCognitoIdentityResult<ImmutableCredentials> result)
    {
        if (result.Exception != null)
        {
            Debug.Log("Refresh Cognito Creds Failed: " + result.Exception.Message);

            if (_onRefreshCredsFailed != null)
                _onRefreshCredsFailed.Invoke();
        }
        else
        {
            available = true;
        }

        // This is raised after both success and failure, so subscribers should check available.
        if (_onRefreshCreds != null)
            _onRefreshCreds.Invoke();
    }
}
