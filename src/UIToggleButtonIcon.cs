using UnityEngine;

/// <summary>
/// Shows selectedIcon or unselectedIcon to match the selected state. Only the setter is overridden,
/// and the getter is inherited.
/// </summary>
public class UIToggleButtonIcon : UIToggleButton {
  public GameObject selectedIcon;
  public GameObject unselectedIcon;

  public override bool selected {
    set {
      base.selected = value;

      selectedIcon.SetActive(_selected);
      unselectedIcon.SetActive(!_selected);
    }
  }
}
