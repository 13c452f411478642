/*
 * List of pending Facebook requests: Start binds it to SZ3Facebook.facebookRequests and redraws it
 * whenever requests or friends refresh, OnDestroy removes both handlers, and AcceptAll forwards to
 * SZ3Facebook.AcceptAllRequests.
 */
using UnityEngine;

public class UIRequestList : UIList<SZ3FacebookRequest>
{
	// ============================================
	// MONOBEHAVIOUR
	// ============================================

	private void Start()
	{
		Initialize(SZ3Facebook.facebookRequests);
		SZ3Facebook.onRequestsRefreshed += Refresh;
		SZ3Facebook.onFriendsRefreshed += Refresh;
	}

	private void OnDestroy()
	{
		SZ3Facebook.onRequestsRefreshed -= Refresh;
		SZ3Facebook.onFriendsRefreshed -= Refresh;
	}


	// ============================================
	// METHODS
	// ============================================

	public void AcceptAll()
	{
		SZ3Facebook.AcceptAllRequests();
	}
}
