/*
 * Displays one star that switches between inactive and active icons, and activating it plays a
 * pop-in, spin and shrink effect on unlockEffect.
 */
using UnityEngine;

public class UIStar : MonoBehaviour {
  public GameObject inactiveIcon;
  public GameObject activeIcon;
  public Transform unlockEffect;

  /// <summary>
  /// Starts false, which matches the icon state set in Awake.
  /// </summary>
  protected bool _activated;
  public bool activated {
    get { return _activated; }
    set {
      // Setting the same value again returns early, so the unlock effect does not replay.
      if (_activated == value) {
        return;
      }
      _activated = value;

      inactiveIcon.SetActive(!_activated);
      activeIcon.SetActive(_activated);

      if (_activated) {
        // Unlock star effect
        unlockEffect.gameObject.SetActive(true);
        unlockEffect.localScale = Vector3.zero;
        // Scales up over .5s while the rotation below turns it 180 degrees over .7s, and when the
        // scale-up ends OnUnlockEffectShown shrinks it away.
        GoKitLite.instance.scaleTo(unlockEffect, .5f, Vector3.one, 0f, GoKitLiteEasing.Back.EaseOut).setCompletionHandler(OnUnlockEffectShown);
        GoKitLite.instance.rotationTo(unlockEffect, .7f, new Vector3(0f, 0f, 180), 0f, GoKitLiteEasing.Quadratic.EaseInOut, true);
      }
    }
  }

  void Awake() {
    inactiveIcon.SetActive(true);
    activeIcon.SetActive(false);
    unlockEffect.gameObject.SetActive(false);
  }
  
  protected void OnUnlockEffectShown() {
    // Shrinks to zero in .2s, then the effect object is disabled.
    GoKitLite.instance.scaleTo(unlockEffect, .2f, Vector3.zero, 0f, GoKitLiteEasing.Quadratic.EaseIn).setCompletionHandler(OnUnlockEffectHidden);
  }

  protected void OnUnlockEffectHidden() {
    unlockEffect.gameObject.SetActive(false);
  }
}
