/*
 * Draws one punch-card slot: stamped when already claimed (index below progress), white when it is
 * the current slot, grey otherwise.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIPunchCardReward : MonoBehaviour
{
	public Image outline;
	public Image stamp;
	public Text label;

	public void SetStatus(int rewardIndex, int cardProgress)
	{
		stamp.gameObject.SetActive(rewardIndex < cardProgress);

		Color col;
		if(rewardIndex == cardProgress)
			col = Color.white;
		else
			col = Color.grey;
		
		outline.color = col;
		label.color = col;
	}
}
