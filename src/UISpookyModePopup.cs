/*
 * Offers the spooky mode choice when the popup starts, records the player's answer on UIJumpScare
 * and closes.
 */
using UnityEngine;

public class UISpookyModePopup : UIPopup {
  public TweenVisible background;
  protected override void Start() {
    base.Start();
    // Shown only when the prompt flag is set and this is not the first launch.
    if (UIJumpScare.showSpookyModePrompt && !_TEMP_Progress.firstLaunch) {
      visible = true;    
      background.visible = true;
    }
    Debug.Log("yyxx: UISpookyModePopup Start sdf23");
  }

  public void YesClicked() {
    UIJumpScare.spookyMode = true;
    Close();
  }

  public void NoClicked() {
    UIJumpScare.spookyMode = false;
    Close();
  }

  /// <summary>
  /// Tells UIJumpScare about the prompt and hides the background before the base close runs.
  /// </summary>
  protected override void ClosePopup(System.Action callback) {
    UIJumpScare.OnShowSpookyModePrompt();
    background.Hide();
    base.ClosePopup(callback);
  }
}
