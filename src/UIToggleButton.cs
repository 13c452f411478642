using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A button that flips a selected flag on each click, starting from defaultSelected.
/// </summary>
public class UIToggleButton : UIButton {
  public bool defaultSelected;

  protected bool _selected;
  public virtual bool selected {
    get { return _selected; }
    set {
      _selected = value;
    }
  }

  protected override void Awake() {
    base.Awake();
    // Assigned through the property so that subclass overrides also update their visuals at
    // startup.
    selected = defaultSelected;
  }

  protected override void OnClick() {
    // Flipped before the base click handling runs.
    selected = !_selected;
    base.OnClick();
  }
}
