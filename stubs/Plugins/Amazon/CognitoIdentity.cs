// Stand-in for AWS Cognito Identity (Amazon.CognitoIdentity): credentials are made locally from the added login tokens; with none, the request fails.
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using Amazon.Runtime;
using UnityEngine;

namespace Amazon.CognitoIdentity
{
	public delegate void AmazonCognitoIdentityCallback<TResponse>(AmazonCognitoIdentityResult<TResponse> result);

	public class AmazonCognitoIdentityResult<TResponse>
	{
		public TResponse Response { get; private set; }
		public Exception Exception { get; private set; }
		public object State { get; private set; }

		public AmazonCognitoIdentityResult(TResponse response, Exception exception, object state)
		{
			Response = response;
			Exception = exception;
			State = state;
		}
	}

	public class CognitoAWSCredentials : RefreshingAWSCredentials
	{
		readonly string _identityPoolId;
		readonly RegionEndpoint _region;
		readonly SortedDictionary<string, string> _logins = new SortedDictionary<string, string>(StringComparer.Ordinal);
		ImmutableCredentials _credentials;

		public CognitoAWSCredentials(string identityPoolId, RegionEndpoint region)
		{
			_identityPoolId = identityPoolId;
			_region = region;
		}

		public void AddLogin(string providerName, string token)
		{
			_logins[providerName] = token;
			_credentials = null;
		}

		public override void ClearCredentials()
		{
			_credentials = null;
		}

		public virtual void ClearIdentityCache()
		{
			_credentials = null;
		}

		// The credentials are derived from the pool, region and login tokens.
		public override ImmutableCredentials GetCredentials()
		{
			if (_credentials != null)
				return _credentials;

			StringBuilder logins = new StringBuilder();
			foreach (KeyValuePair<string, string> login in _logins)
			{
				if (!string.IsNullOrEmpty(login.Value))
					logins.Append(login.Key).Append('=').Append(login.Value).Append(';');
			}
			if (logins.Length == 0)
				throw new InvalidOperationException("NotAuthorizedException: Unauthenticated access is not supported for identity pool " + _identityPoolId);

			// The keys come from a SHA-256 hash of pool id, region and logins, with no call to
			// Cognito, unlike the SDK, which fetches temporary keys from the service; the same
			// logins always give the same keys.
			byte[] hash = SHA256.HashData(Encoding.UTF8.GetBytes(_identityPoolId + "|" + _region.SystemName + "|" + logins));
			string hex = Convert.ToHexString(hash);
			_credentials = new ImmutableCredentials("ASIA" + hex.Substring(0, 16), hex.Substring(16, 40), Convert.ToBase64String(hash));
			return _credentials;
		}

		public void GetCredentialsAsync(AmazonCognitoIdentityCallback<ImmutableCredentials> callback, AsyncOptions options = null)
		{
			ImmutableCredentials credentials = null;
			Exception error = null;
			try
			{
				credentials = GetCredentials();
			}
			catch (Exception e)
			{
				error = e;
				Debug.Log("Cognito: " + e.Message);
			}

			if (callback != null)
				callback(new AmazonCognitoIdentityResult<ImmutableCredentials>(credentials, error, options != null ? options.State : null));
		}
	}
}
