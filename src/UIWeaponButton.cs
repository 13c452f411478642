/*
 * One weapon's button shows its name, ammo, cooldown and availability, and asks its UIWeaponSelect
 * parent to select it on click. Create must run first, since every other member reads weapon or
 * _parent.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIWeaponButton : UIButton {
  public Text weaponName;
  public Text ammo;
  public Text cooldown;

  public GameObject enabledBg;
  public GameObject disabledBg;
  public GameObject selectedBg;

  protected UIWeaponSelect _parent;

  public Weapon weapon { get; protected set; }

  public void Create(UIWeaponSelect p, Weapon w) {
    _parent = p;
    weapon = w;
    selectedBg.SetActive(false);
    Refresh();
    weaponName.text = w.weaponName.ToLower();
  }

  public void PassTurn() {
    weapon.PassTurn();
    Refresh();
  }

  public void Refresh() {
    // The ammo and cooldown labels are hidden at zero or below, so only positive numbers appear.
    if (weapon.shotsRemaining <= 0) {
      ammo.gameObject.SetActive(false);
    }
    else {
      ammo.gameObject.SetActive(true);
      ammo.text = weapon.shotsRemaining.ToString();
    }

    if (weapon.turnCooldown <= 0) {
      cooldown.gameObject.SetActive(false);
    }
    else {
      cooldown.gameObject.SetActive(true);
      cooldown.text = weapon.turnCooldown.ToString();
    }

    // Availability turns on exactly one of the two backgrounds.
    bool av = weapon.available;
    enabledBg.SetActive(av);
    disabledBg.SetActive(!av);
  }

  public void SetSelected(bool s) {
    selectedBg.SetActive(s);
  }
  
	protected override void OnPress(PressInfo p) {
    // An unavailable or already selected button ignores presses and clicks entirely.
    if (!weapon.available) {
      return;
    }

    if (_parent.selectedButton == this) {
      return;
    }
		
		base.OnPress(p);
	}

	protected override void OnClick() {
    if (!weapon.available) {
      return;
    }

    if (_parent.selectedButton == this) {
      return;
    }

		base.OnClick();
    // Runs after the base click handling, and the parent clears the previous selection.
    _parent.SelectButton(this);
	}
}
