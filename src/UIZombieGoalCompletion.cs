/*
 * Shows a goal's progress as count over amount needed, such as 3/10. Once the goal is complete,
 * the text is hidden and completeIcon is shown.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIZombieGoalCompletion : UIZombieGoal {
  public GameObject completeIcon;

  public override void SetGoal(IGoal g, bool large = false) {
    bool complete = g.complete;
    completeIcon.SetActive(complete);
    goalText.gameObject.SetActive(!complete);
    image.sprite = large ? g.largeSprite : g.sprite;
    goalText.text = g.count + "/" + g.amountNeeded;
  }
}
