/*
 * Leaderboard row with rank, first name, picture and score; the score is the level value times
 * 1000, rounded, e.g. 0.8734 shows 873, and it is hidden when the parent list is not a
 * UIScoreList.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIScoreListElement : UIListElement<SZ3UserInfo>
{
	public Image userImage;
	public Text userName;
	public Text score;


	// ============================================
	// OVERRIDES
	// ============================================

	public override void Refresh()
	{
		base.Refresh();

		userImage.sprite = _list.items[_index].image;
		userName.text = (_index+1)+". "+_list.items[_index].firstName;

		UIScoreList scoreList = _list as UIScoreList;
		if(scoreList)
			score.text = Mathf.Round(_list.items[_index][scoreList.level]*1000f).ToString();
		else
			score.gameObject.SetActive(false);
	}
}
