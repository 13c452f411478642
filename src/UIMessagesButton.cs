/*
 * Shows the pending request count as a badge and highlight, refreshed at Start and on each
 * requests-refreshed event; a null request list leaves them unchanged.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIMessagesButton : MonoBehaviour
{
	public GameObject badge;
	public Text count;
	public UIButtonHighlight highlight;

	protected void Start()
	{
		RefreshCount();
		SZ3Facebook.onRequestsRefreshed += RefreshCount;
	}

	protected void OnDestroy()
	{
		SZ3Facebook.onRequestsRefreshed -= RefreshCount;
	}

	protected void RefreshCount()
	{
		if(SZ3Facebook.facebookRequests == null)
			return;

		badge.SetActive(SZ3Facebook.facebookRequests.Count > 0);
		count.text = SZ3Facebook.facebookRequests.Count.ToString();
		highlight.highlighted = SZ3Facebook.facebookRequests.Count > 0;
	}
}
