/*
 * Popup for asking Facebook friends for lives. Show resets the friend list and turns on select-all
 * before opening; Update keeps the send button interactable only while at least one friend is
 * selected; RequestLives sends to the selected users and hides. When the friends list refreshes,
 * it switches between the request view and an invite view shown when the friend count is zero.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class UIRequestLives : UIPopup
{
	public GameObject requestDisplay;
	public GameObject inviteDisplay;
	public UIFriendSelectorList friendsList;
	public Button sendButton;
	public Toggle selectAll;


	// ============================================
	// MONOBEHAVIOUR
	// ============================================

	protected override void Start()
	{
		base.Start();
		SZ3Facebook.onFriendsRefreshed += OnFriendsListRefreshed;
	}

	private void OnDestroy()
	{
		SZ3Facebook.onFriendsRefreshed -= OnFriendsListRefreshed;
	}

	private void Update()
	{
		bool valid = friendsList.GetSelectedFriendCount() > 0;
		// Writes only on change, so the button is not reassigned every frame.
		if(valid != sendButton.interactable)
			sendButton.interactable = valid;
	}


	// ============================================
	// OVERRIDES
	// ============================================

	public override void Show(System.Action callback, float additionalDelay)
	{
		friendsList.Reset();
		selectAll.isOn = true;
		base.Show(callback, additionalDelay);
	}


	// ============================================
	// METHODS
	// ============================================

	public void RequestLives()
	{
		List<SZ3FacebookUser> selectedFriends = friendsList.GetSelectedUsers();
		SZ3Facebook.RequestLives(selectedFriends);
		Hide();
	}

	public void InviteFriends()
	{
		SZ3Facebook.InviteFriendsDialogue("invite_dialogue");
	}


	// ============================================
	// PROTECTED METHODS
	// ============================================

	protected void OnFriendsListRefreshed()
	{
		requestDisplay.SetActive(SZ3Facebook.facebookFriends.Count > 0);
		inviteDisplay.SetActive(SZ3Facebook.facebookFriends.Count == 0);
	}
}
