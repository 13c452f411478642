/*
 * Shows a friend on the map by copying the user's image sprite.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIMapFriend : MonoBehaviour
{
	public Image userImage;

	public void Initialize(SZ3UserInfo user)
	{
		userImage.sprite = user.image;
	}
}
