using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests.Social
{
	public class FacebookTests : SocialTest
	{
		static Dictionary<string, object> Graph(string id, string firstName)
		{
			return new Dictionary<string, object> { { "id", id }, { "first_name", firstName }, { "last_name", "Doe" } };
		}

		// The first commit's Facebook layer reports a login and its calls do nothing: no friends, no
		// requests. The menu's Facebook parts show that.
		[Fact]
		public void WithTheStubbedLayerTheLoginButtonsHideAndMessagesAndFriendListsAreEmpty()
		{
			GameObject root = SocialKit.Root("Menu");
			UIFacebookButton login = SocialKit.Add<UIFacebookButton>(root, "Login");
			UIFacebookLogoutButton logout = SocialKit.Add<UIFacebookLogoutButton>(root, "Logout");

			UIMessagesButton messages = SocialKit.Add<UIMessagesButton>(root, "Messages");
			messages.badge = SocialKit.Add<Image>(messages.gameObject, "Badge").gameObject;
			messages.count = SocialKit.Add<Text>(messages.badge, "Count");
			messages.gameObject.AddComponent<Button>();
			messages.highlight = messages.gameObject.AddComponent<UIButtonHighlight>();
			messages.highlight.image = SocialKit.Add<Image>(messages.gameObject, "Image");
			messages.highlight.sheenAnimation = new AnimationCurve();
			messages.highlight.pulseAnimation = new AnimationCurve();
			messages.highlight.highlighted = true;

			UIMessagesPopup popup = SocialKit.Tweened<UIMessagesPopup>(root, "MessagesPopup");
			popup.backgroundDim = SocialKit.Tweened<TweenVisible>(root, "Dim");
			popup.acceptAllButton = SocialKit.Add<Button>(popup.gameObject, "AcceptAll").gameObject;
			popup.loginButton = SocialKit.Add<Button>(popup.gameObject, "LoginButton").gameObject;
			popup.loginMessage = SocialKit.Add<Text>(popup.gameObject, "LoginMessage").gameObject;
			popup.noMessagesMessage = SocialKit.Add<Text>(popup.gameObject, "NoMessages").gameObject;
			UIRequestList requests = SocialKit.List<UIRequestList>(popup.gameObject, "Requests", row =>
			{
				UIRequestListElement e = row.AddComponent<UIRequestListElement>();
				e.sender = SocialKit.FacebookUser(row, "Sender");
				e.message = SocialKit.Add<Text>(row, "Message");
			});

			UIRequestLives lives = SocialKit.Tweened<UIRequestLives>(root, "RequestLives");
			lives.requestDisplay = SocialKit.Add<RectTransform>(lives.gameObject, "Request").gameObject;
			lives.inviteDisplay = SocialKit.Add<RectTransform>(lives.gameObject, "Invite").gameObject;
			lives.sendButton = SocialKit.Add<Button>(lives.gameObject, "Send");
			lives.selectAll = SocialKit.Add<Toggle>(lives.gameObject, "SelectAll");
			lives.friendsList = SocialKit.List<UIFriendSelectorList>(lives.gameObject, "Friends", row =>
			{
				UIFriendSelectorListElement e = row.AddComponent<UIFriendSelectorListElement>();
				e.user = SocialKit.FacebookUser(row, "User");
				e.selectedToggle = SocialKit.Add<Toggle>(row, "Toggle");
				e.toggleImage = SocialKit.Add<Image>(row, "ToggleImage");
			});
			root.SetActive(true);
			PlayerLoop.RunFrames(2);

			// Logged in as far as the layer says, yet both buttons switch themselves off.
			Assert.False(login.gameObject.activeSelf || logout.gameObject.activeSelf);
			login.OnClick();
			Assert.False(login.gameObject.activeSelf);

			// No requests: no badge, a zero count, no highlight; the popup says there are no messages.
			Assert.False(messages.badge.activeSelf || messages.highlight.highlighted);
			Assert.Equal("0", messages.count.text);
			popup.Show();
			Assert.True(popup.visible && popup.backgroundDim.visible);
			Assert.Equal(new[] { false, false, false, true },
				new[] { popup.acceptAllButton, popup.loginButton, popup.loginMessage, popup.noMessagesMessage }.Select(g => g.activeSelf));
			Assert.Empty(requests.GetComponentsInChildren<UIRequestListElement>());

			// Asking friends for lives: the list is empty, so nothing can be sent; the request closes.
			lives.Show();
			PlayerLoop.RunSeconds(0.5f);
			Assert.True(lives.visible && lives.selectAll.isOn);
			Assert.False(lives.sendButton.interactable);
			Assert.Empty(lives.friendsList.GetSelectedUsers());
			lives.RequestLives();
			PlayerLoop.RunSeconds(0.5f);
			Assert.False(lives.visible || lives.gameObject.activeSelf);
		}

		// A user display follows the user it is given, and only that one.
		[Fact]
		public void AUserDisplayShowsItsUsersNameAndFollowsItsRefreshes()
		{
			GameObject root = SocialKit.Root("Row");
			UIFacebookUser display = SocialKit.FacebookUser(root, "User");
			root.SetActive(true);

			var ann = new SZ3FacebookUser(Graph("1", "Ann"));
			var bob = new SZ3FacebookUser(Graph("2", "Bob"));
			display.user = ann;
			Assert.Equal("Ann", display.userName.text);
			ann.Refresh(Graph("1", "Anna"));
			Assert.Equal("Anna", display.userName.text);

			display.user = bob;
			ann.Refresh(Graph("1", "Annie"));
			Assert.Equal("Bob", display.userName.text);
			display.user = null;
			Assert.Equal("", display.userName.text);
			Assert.Null(display.userImage.sprite);

			// Destroyed with its row, the display no longer follows the user.
			display.user = ann;
			Object.Destroy(root);
			PlayerLoop.Step();
			ann.Refresh(Graph("1", "Ann"));
			Assert.Equal("Annie", display.userName.text);
		}

		// Pictures: a blank sprite at once (the download fails here: no network), one per id, at
		// most 50 in use; released ones stay cached until their place is needed.
		[Fact]
		public void TheImageCacheRefusesAnEmptyIdOrUrlAndReusesReleasedPlaces()
		{
			var images = new RemoteImageManager();
			Assert.Null(images.AddImage("", "http://img/0", 50, 50));
			Assert.Null(images.AddImage(null, "http://img/0", 50, 50));
			Assert.Null(images.AddImage("u0", "", 50, 50));

			Sprite first = images.AddImage("u0", "http://img/0", 50, 50);
			Assert.Equal((50, 50), (first.texture.width, first.texture.height));
			Assert.Same(first, images.AddImage("u0", "http://img/other", 50, 50));
			images.RemoveImage("u0");
			images.RemoveImage("u0");
			Assert.Same(first, images.AddImage("u0", "http://img/0", 50, 50));
			PlayerLoop.Step();
			Assert.Contains(log, l => l.StartsWith("Error attempting to load image (http://img/0)"));

			for (int i = 1; i < 50; i++)
				Assert.NotNull(images.AddImage("u" + i, "http://img/" + i, 50, 50));
			Assert.Null(images.AddImage("u50", "http://img/50", 50, 50));
			Assert.Contains("out of space for images!", log);

			Sprite seventh = images.AddImage("u7", "http://img/7", 50, 50);
			Texture2D seventhTexture = seventh.texture;
			images.RemoveImage("u7");
			Sprite fiftieth = images.AddImage("u50", "http://img/50", 50, 50);
			Assert.NotNull(fiftieth);
			// The place's old picture is destroyed with its texture.
			PlayerLoop.Step();
			Assert.True(seventh == null && seventhTexture == null);
			Assert.Same(fiftieth, images.AddImage("u50", "http://img/50", 50, 50));
			Assert.Null(images.AddImage("u7", "http://img/7", 50, 50));
		}
	}
}
