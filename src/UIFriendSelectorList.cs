/*
 * A UIList of SZ3Facebook.facebookFriends whose elements each carry a selection toggle. The list
 * redraws on onFriendsRefreshed. The other methods read or set the selection element by element.
 * They rely on _listElements[i] showing _items[i] and on each element being a
 * UIFriendSelectorListElement.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIFriendSelectorList : UIList<SZ3FacebookUser>
{
    void Start()
    {
        // Initialize must run before the subscription so a refresh event cannot arrive before the
        // list has items.
        Initialize(SZ3Facebook.facebookFriends);
        SZ3Facebook.onFriendsRefreshed += Refresh;
    }

    void OnDestroy()
    {
        SZ3Facebook.onFriendsRefreshed -= Refresh;
    }

    public void Reset()
    {
        for (int i = 0; i < _listElements.Count; i++)
            (_listElements[i] as UIFriendSelectorListElement).Reset();
    }
    public List<SZ3FacebookUser> GetSelectedUsers()
    {
        Debug.Log("eldario: UIFriendSelectorList  GetSelectedUsers aa ");

		// Capacity is the element count, the most users that can be selected.
		List<SZ3FacebookUser> users = new List<SZ3FacebookUser>(_listElements.Count);

        for (int i = 0; i < _listElements.Count; i++)
        {
            // Element i shows item i, so a selected element adds the user at the same index.
            if ((_listElements[i] as UIFriendSelectorListElement).selected)
                users.Add(_items[i]);
        }

        return users;
    }

    public void SelectAllUsers(bool selected)
    {
        for (int i = 0; i < _listElements.Count; i++)
            (_listElements[i] as UIFriendSelectorListElement).selected = selected;
    }

    public int GetSelectedFriendCount()
    {
        int count = 0;

        for (int i = 0; i < _listElements.Count; i++)
        {
            if ((_listElements[i] as UIFriendSelectorListElement).selected)
                count++;
        }

        return count;
    }
}
