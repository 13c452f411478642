/*
 * Tracks which single weapon button is selected and fires that button's weapon.
 */
using UnityEngine;

public class UIWeaponSelect : MonoBehaviour {
  public UIWeaponButton buttonPrefab;
  public Vector2 offsets;
  public Vector2 spacing;

  // Gets set by whichever button is currently selected.
  public UIWeaponButton selectedButton { get; protected set; }

  public void Initialize(LevelSettings s) {
  }

  public Bullet FireCurrentWeapon() {
    if (selectedButton == null) {
      // With no selection nothing is fired and null is returned.
      return null;
    }
    return selectedButton.weapon.Fire();
  }

  /// <summary>
  /// Reselecting the current button is ignored, and passing null clears the selection. Only the
  /// selected button shows its highlight.
  /// </summary>
  public void SelectButton(UIWeaponButton b) {
    if (b == selectedButton) {
      return;
    }

    if (selectedButton != null) {
      selectedButton.SetSelected(false);
    }

    selectedButton = b;
    if (selectedButton != null) {
      selectedButton.SetSelected(true);
    }
  }

  public void PassTurn() {
  }
}
