using System;
using System.Collections.Generic;
using Amazon.Lambda;
using Amazon.MobileAnalytics.MobileAnalyticsManager;
using Facebook.Unity;
using Tests.Menu;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests.Social
{
	// Each test starts the services with nobody signed in and the vendor stand-ins' static state
	// cleared; an exception or error logged by a callback fails it.
	public abstract class SocialTest : GameTest
	{
		// The messages logged (errors and exceptions go to faults).
		protected List<string> log { get { return logs; } }

		protected SocialTest()
		{
			AccessToken.SetCurrentAccessTokenForTesting(null, null, DateTime.MinValue);
			AmazonLambdaClient.RegisterHandler(SocialKit.Validate, null);
			SZ3Facebook.facebookFriends.Clear();
			SZ3Facebook.facebookRequests.Clear();
			SocialKit.events.Clear();
			StartUp.Services();
		}

		public override void Dispose()
		{
			AccessToken.SetCurrentAccessTokenForTesting(null, null, DateTime.MinValue);
			base.Dispose();
			Assert.Empty(faults);
		}
	}

	static class SocialKit
	{
		public const string Validate = "IAP_Validate";

		public static List<CustomEvent> events
		{
			get { return MobileAnalyticsManager.GetOrCreateInstance(null, null, "YOUR_MOBILE_ANALYTICS_APP_ID").RecordedEvents; }
		}

		// Facebook hands over a token for this user; Cognito trades it for credentials.
		public static void SignIn(string userId)
		{
			AccessToken.SetCurrentAccessTokenForTesting("token-" + userId, userId, DateTime.UtcNow.AddDays(1));
			GRCognito.RefreshCreds();
		}

		// A scene object under an inactive root (Awake runs when the root is switched on).
		public static T Add<T>(GameObject parent, string name) where T : Component
		{
			var go = new GameObject(name);
			if (parent != null)
				go.transform.SetParent(parent.transform, false);
			if (typeof(T) != typeof(RectTransform))
				go.AddComponent<RectTransform>();
			return go.AddComponent<T>();
		}

		public static GameObject Root(string name)
		{
			var go = new GameObject(name);
			go.SetActive(false);
			return go;
		}

		// A list on a vertical ScrollRect whose rows are copies of a prefab made by row(); the prefab
		// is kept under an inactive holder, its copies come out live.
		public static T List<T>(GameObject parent, string name, Action<GameObject> row) where T : MonoBehaviour
		{
			ScrollRect scroll = Add<ScrollRect>(parent, name);
			scroll.horizontal = false;
			scroll.content = Add<RectTransform>(scroll.gameObject, "Content");
			T list = scroll.gameObject.AddComponent<T>();
			GameObject prefab = Add<RectTransform>(Root("Prefabs"), name + "Row").gameObject;
			row(prefab);
			typeof(T).GetField("elementPrefab").SetValue(list, prefab);
			return list;
		}

		// A panel that scales in and out over 0.25 s.
		public static T Tweened<T>(GameObject parent, string name) where T : TweenVisible
		{
			var go = new GameObject(name);
			go.transform.SetParent(parent.transform, false);
			return MenuScene.Tweened<T>(go, false);
		}

		public static UIFacebookUser FacebookUser(GameObject parent, string name)
		{
			UIFacebookUser user = Add<UIFacebookUser>(parent, name);
			user.userImage = Add<Image>(user.gameObject, "Image");
			user.userName = Add<Text>(user.gameObject, "Name");
			return user;
		}
	}
}
