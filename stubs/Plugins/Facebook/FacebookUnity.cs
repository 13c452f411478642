// Stand-in for the Facebook SDK for Unity (Facebook.Unity): nobody is logged in unless a test sets an access token.
using System;

namespace Facebook.Unity
{
	public delegate void FacebookDelegate<T>(T result) where T : IResult;

	public enum HttpMethod
	{
		GET,
		POST,
		DELETE
	}

	public enum OGActionType
	{
		SEND,
		ASKFOR,
		TURN
	}

	public interface IResult
	{
		string Error { get; }
		string RawResult { get; }
	}

	public interface IAppRequestResult : IResult
	{
	}

	public interface IGraphResult : IResult
	{
	}

	public class AccessToken
	{
		public static AccessToken CurrentAccessToken { get; private set; }

		public string TokenString { get; private set; }
		public string UserId { get; private set; }
		public DateTime ExpirationTime { get; private set; }

		// Test-only: logs a user in with this token (null token logs out).
		public static void SetCurrentAccessTokenForTesting(string tokenString, string userId, DateTime expirationTime)
		{
			CurrentAccessToken = tokenString == null ? null : new AccessToken { TokenString = tokenString, UserId = userId, ExpirationTime = expirationTime };
		}
	}

	public sealed class FB
	{
		// No Facebook app is configured here.
		public static string AppId { get { return string.Empty; } }

		FB()
		{
		}
	}
}
