/*
 * Shows a horizontally scrolling level map with friends' avatars on it. Awake walks every path
 * point except gates and stores, per level in order, a normalized scroll position and a position
 * local to scrollParent, so list index equals level index. ScrollTo uses the first list and
 * PlaceMapFriends the second, and the avatars are rebuilt at Start and whenever the friend list is
 * refreshed.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class UIMap : MonoBehaviour
{
	public UILevelLayout levelLayout;
	public ScrollRect scroll;
	public RectTransform scrollParent;
	public UIMapFriend friendPrefab;
	public Vector2 offset;

	protected List<float> _levelScrollPositions;
	protected List<Vector2> _levelLocalPositions;
	protected List<UIMapFriend> _mapFriends;

	protected void Awake()
	{
		_levelScrollPositions = new List<float>(1000);
		_levelLocalPositions = new List<Vector2>(1000);

		_mapFriends = new List<UIMapFriend>(20);

		RectTransform scrollRT = scroll.GetComponent<RectTransform>();
		// The scrollable distance is the scaled content width minus the viewport width, e.g. 2000
		// × 1 − 800 = 1200.
		float scrollRange = scrollParent.sizeDelta.x * scrollParent.localScale.x - scrollRT.rect.width;
		Transform lrT = levelLayout.transform;
		for(int i=0; i<levelLayout.segments.Length; i++)
		{
			LevelPathSegment segment = levelLayout.segments[i];
			
			for(int j=0; j<segment.points.Length; j++)
			{
				if(segment.points[j].type == LevelPathSegmentPointType.GATE)
					continue;

				float scrollPos = scrollRT.InverseTransformPoint(lrT.TransformPoint(segment.points[j].position)).x;
				// A point 600 units along x in the viewport's local space maps to 600 / 1200 =
				// 0.5, and values outside the range clamp to 0 or 1.
				_levelScrollPositions.Add(Mathf.Clamp(scrollPos / scrollRange, 0.0f, 1.0f));

				Vector2 localPos = scrollParent.InverseTransformPoint(lrT.TransformPoint(segment.points[j].position));
				_levelLocalPositions.Add(localPos);
			}
		}
	}

	protected void Start()
	{
		PlaceMapFriends();
		SZ3Friends.onFriendsRefreshed += PlaceMapFriends;
	}

	protected void OnDestroy()
	{
		SZ3Friends.onFriendsRefreshed -= PlaceMapFriends;
	}

	public void ScrollTo(int ind)
	{
		if(ind < 0 || ind >= _levelScrollPositions.Count)
			return;

		scroll.horizontalNormalizedPosition = _levelScrollPositions[ind];
	}

	public void PlaceMapFriends()
	{
		if(SZ3Friends.friends == null)
			return;

		// Old avatars are destroyed first so repeated refreshes don't stack copies.
		for(int i=0; i<_mapFriends.Count; i++)
		{
			Destroy(_mapFriends[i].gameObject);
		}
		_mapFriends.Clear();

		for(int i=0; i<SZ3Friends.friends.Count; i++)
		{
			// Friends with a negative level are skipped, and levels past the map's end sit on the
			// last level, so level 150 on a 120-level map uses index 119.
			if(SZ3Friends.friends[i].highestLevel < 0)
				continue;

			int levelInd = Mathf.Min(SZ3Friends.friends[i].highestLevel, _levelScrollPositions.Count-1);
			UIMapFriend mapFriend = Instantiate(friendPrefab);
			Transform mapFriendT = mapFriend.transform;
			mapFriendT.SetParent(scrollParent);
			mapFriendT.localPosition = _levelLocalPositions[levelInd] + offset;
			mapFriend.Initialize(SZ3Friends.friends[i]);
			_mapFriends.Add(mapFriend);
		}
	}
}
