/*
 * A survey panel whose continue button is enabled only while one of the rating toggles is on.
 */
using UnityEngine;
using UnityEngine.UI;

public class UISurvey : TweenVisible {
  public ToggleGroup ratingButtons;
  public Button continueButton;

  public Toggle likeButton;
  public Toggle neutralButton;
  public Toggle dislikeButton;

  public InputField comment;


  /// <summary>
  /// Forwards straight to the base hide.
  /// </summary>
  public override void Hide(System.Action callback, float additionalDelay) {
    base.Hide(callback, additionalDelay);
  }
  
  void Update() {
    bool on = ratingButtons.AnyTogglesOn();
    // Writes only on a change, not every frame.
    if (on != continueButton.enabled) {
      continueButton.enabled = on;
    }
  }
}
