/*
 * Shows the player's total star count on a button and turns on two highlights while any daily
 * level is still at zero stars. The text refreshes on enable and whenever friend scores are
 * refreshed.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIShowDailyLevelsButton : MonoBehaviour {
  public Text stars;
  public UIButtonHighlight highlight;
  public UIButtonHighlight otherHighlight;

  protected void Start() {
    Debug.Log("yyxx: UIShowDailyLevelsButton Start sdf3232");
    // Subscribed here and removed only in OnDestroy, so the text keeps updating while the object
    // is disabled.
    SZ3Friends.onFriendsScoresRefreshed += OnStarsChanged;
  }

  protected void OnDestroy() {
    SZ3Friends.onFriendsScoresRefreshed -= OnStarsChanged;
  }

  protected void OnEnable() {
    OnStarsChanged();

    // Find out if we should highlight this button
    bool isHighlight = false;
    // Null entries are skipped, and an empty array leaves both highlights off.
    for (int i = 0; i < DailyLevelManager.dailyLevels.Length; i++) {
      if (DailyLevelManager.dailyLevels[i] != null && DailyLevelManager.dailyLevels[i].stars == 0)
      {
        isHighlight = true;
        break;
      }
    }

    highlight.highlighted = isHighlight;
    otherHighlight.highlighted = isHighlight;
  }

  protected void OnStarsChanged() {
    stars.text = _TEMP_Progress.levelsDirectory.stars.ToString();
  }
}
