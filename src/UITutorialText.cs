/*
 * Shows tutorial instructions in a text field, then shows the container.
 */
using UnityEngine;
using UnityEngine.UI;

public class UITutorialText : TweenVisibleContainer {
  public Text instructionsText;

  public void Show(string instructions) {
    Debug.Log("yyxx: UITutorialText  Show  sd32 instructions:"+ instructions);
    // Instructions that contain both "rewind button" and "shot again", in any letter case, are
    // replaced by a fixed text.
    if (instructions.ToLower().Contains("rewind button") && instructions.ToLower().Contains("shot again")) {
      instructionsText.text = "按倒带按钮再试一次!";
    }
    else {
      instructionsText.text = instructions;
    }

    Show();
  }
}
