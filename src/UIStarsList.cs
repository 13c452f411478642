/*
 * Keeps a leaderboard of friends sorted by star count and rebuilds it whenever the friend list is
 * refreshed. The same list instance handed to Initialize is cleared and refilled, so the base list
 * sees the new contents.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIStarsList : UIList<SZ3UserInfo> {
  protected List<SZ3UserInfo> _friends;

  void Start() {
    _friends = new List<SZ3UserInfo>(10);
    Initialize(_friends);
    SZ3Friends.onFriendsRefreshed += Refresh;
  }

  void OnDestroy() {
    SZ3Friends.onFriendsRefreshed -= Refresh;
  }

  public override void Refresh() {
    // A Refresh before Start has no list yet and does nothing.
    if (_friends == null) {
      return;
    }

    _friends.Clear();
    for (int i = 0; i < SZ3Friends.friends.Count; i++) {
      // Do not show friends who haven't scored on the leaderboard
      if (SZ3Friends.friends[i].stars <= 0) {
        continue;
      }
      _friends.Add(SZ3Friends.friends[i]);
    }

    _friends.Sort(CompareUsers);

    base.Refresh();
  }

  protected int CompareUsers(SZ3UserInfo user0, SZ3UserInfo user1) {
    if (user0 == null || user1 == null) {
      return 0;
    }
    // The arguments are reversed so the highest star count sorts first, and a null user compares
    // as equal.
    return user1.stars.CompareTo(user0.stars);
  }
}
