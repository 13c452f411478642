/*
 * Keeps a static list of users for the friends UI, with the local user always at index 0, and
 * rebuilds it from platform callbacks. Initialize must run once before any other member and after
 * _TEMP_Progress.Initialize, because it reads the level directory and the progress data. It
 * creates the user and the list, seeds the list with the directory's default friends and
 * subscribes to the Facebook, Dynamo score, progress sync and logout events. While logged in,
 * friend refreshes replace the defaults with Facebook friends and score refreshes update each
 * entry in place; each of these handlers ends by raising onFriendsRefreshed, and logout restores
 * the defaults.
 */
using System;
using System.Collections.Generic;

public class SZ3Friends
{
	public static event System.Action onUserRefreshed;
	public static event System.Action onFriendsRefreshed;
	public static event System.Action onFriendsListRefreshed;
	public static event System.Action onFriendsScoresRefreshed;
	
	public static SZ3LocalUserInfo user { get; protected set; }
	public static List<SZ3UserInfo> friends { get; protected set; } 
	
	public static void Initialize()
	{
		user = new SZ3LocalUserInfo();
		friends = new List<SZ3UserInfo>( 10 );
		
		AddDefaultFriends();
		
		SZ3Facebook.onUserRefreshed += OnUserRefreshed;
		SZ3Facebook.onFriendsRefreshed += OnFriendsRefreshed;
		SZ3Dynamo.onFriendsRefreshed += OnScoresRefreshed;
		
		_TEMP_Progress.progress.onSyncSuccess += OnProgressSynced;
		
		GRFacebook.onLoggedOut += OnLoggedOut;
	}
	
	protected static void OnUserRefreshed()
	{
		// Callbacks that arrive after logout are ignored, so the local user takes no Facebook data
		// while logged out.
		if ( !GRFacebook.loggedIn )
			return;
		
		user.UpdateUser( SZ3Facebook.user );
		if ( onUserRefreshed != null )
			onUserRefreshed();
	}
	
	protected static void OnFriendsRefreshed()
	{
		if ( !GRFacebook.loggedIn )
			return;
		
		// The list is rebuilt from scratch, which drops the default friends and puts the same
		// local user object back at index 0.
		friends.Clear();
		friends.Add( user );
		for ( int i = 0; i < SZ3Facebook.facebookFriends.Count; i++ )
			friends.Add( new SZ3FacebookUserInfo( SZ3Facebook.facebookFriends[i] ) );
		
		// The list-changed event fires before the general event, so handlers of the general event
		// see the new entries.
		if ( onFriendsListRefreshed != null )
			onFriendsListRefreshed();
		if ( onFriendsRefreshed != null )
			onFriendsRefreshed();
	}
	
	protected static void OnScoresRefreshed()
	{
		if ( !GRFacebook.loggedIn )
			return;
		
		// Entries are only refreshed in place and none are added or removed, so the list-changed
		// event is not raised here.
		for ( int i = 0; i < friends.Count; i++ )
			friends[i].RefreshScores();
		
		if ( onFriendsScoresRefreshed != null )
			onFriendsScoresRefreshed();
		if ( onFriendsRefreshed != null )
			onFriendsRefreshed();
	}
	
	protected static void OnProgressSynced( bool levelChanged )
	{
		if ( !GRFacebook.loggedIn )
			return;
		
		if ( onFriendsRefreshed != null )
			onFriendsRefreshed();
	}
	
	protected static void OnLoggedOut()
	{
		// The local user object is kept and only its Facebook link is cleared, so any reference to
		// friends[0] held elsewhere stays the same instance.
		friends.Clear();
		user.Logout();
		AddDefaultFriends();
	}
	
	protected static void AddDefaultFriends()
	{
		friends.Add( user );
		DefaultFriend[] defaults = _TEMP_Progress.levelsDirectory.defaultFriends;
		for ( int i = 0; i < defaults.Length; i++ )
			friends.Add( new SZ3DefaultUserInfo( defaults[i] ) );
		
		if ( onFriendsListRefreshed != null )
			onFriendsListRefreshed();
		if ( onFriendsScoresRefreshed != null )
			onFriendsScoresRefreshed();
		if ( onFriendsRefreshed != null )
			onFriendsRefreshed();
	}
}
