/*
 * Shows one progress record, its level as a one-based number and its gold amount, and passes
 * itself to the conflict window when the player picks it.
 */
using UnityEngine;
using UnityEngine.UI;

public class UISZ3ProgressData : MonoBehaviour
{
	public UIConflictWindow conflictWindow;
	public Text levelIndex;
	public Text gold;

	public SZ3ProgressData data
	{
		get;
		protected set;
	}


	// ============================================
	// METHODS
	// ============================================

	public void SetData(SZ3ProgressData d)
	{
		data = d;

		levelIndex.text = (data.currentLevel+1).ToString();
		gold.text = data.gold.amount.ToString();
	}

	public void Choose()
	{
		conflictWindow.ChooseProgressData(this);
	}
}
