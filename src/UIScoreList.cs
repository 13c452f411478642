/*
 * Friends leaderboard for one level. Refresh refills _friends in place with friends whose score
 * for the level is above zero, sorts them highest first, toggles the no-friends message and
 * redraws the rows; SetLevel stores the level and refreshes. Start must run first, since Refresh
 * returns early while _friends is null.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;

public class UIScoreList : UIList<SZ3UserInfo>
{
	public GameObject noFriendsMessage;

	protected List<SZ3UserInfo> _friends;

	public LevelInfo level
	{
		get;
		protected set;
	}


	// ============================================
	// MONOBEHAVIOUR
	// ============================================

	private void Start()
	{
		_friends = new List<SZ3UserInfo>(10);
		Initialize(_friends);
		SZ3Friends.onFriendsRefreshed += Refresh;
	}

	private void OnDestroy()
	{
		SZ3Friends.onFriendsRefreshed -= Refresh;
	}


	// ============================================
	// OVERRIDES
	// ============================================

	public override void Refresh()
	{
		if(_friends == null)
			return;

		_friends.Clear();
		if(level != null)
		{
			for(int i = 0; i < SZ3Friends.friends.Count; i++)
			{
				if(SZ3Friends.friends[i][level] <= 0f)
					continue;
				_friends.Add(SZ3Friends.friends[i]);
			}
		}
		_friends.Sort(CompareUsers);

		noFriendsMessage.SetActive(_friends.Count == 0);
		base.Refresh();
	}


	// ============================================
	// METHODS
	// ============================================

	public void SetLevel(LevelInfo l)
	{
		level = l;
		Refresh();
	}

	/// <summary>
	/// Does not refresh, so rows stay until the next Refresh, which then finds no level and lists
	/// none.
	/// </summary>
	public void ClearLevel()
	{
		level = null;
	}


	// ============================================
	// PROTECTED METHODS
	// ============================================

	protected int CompareUsers(SZ3UserInfo user0, SZ3UserInfo user1)
	{
		if(user0 == null || user1 == null)
			return 0;
		return user0[level] > user1[level] ? -1 : 1;
	}
}
