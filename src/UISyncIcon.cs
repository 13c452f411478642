using UnityEngine;

/// <summary>
/// Pulsing, spinning sync indicator that hides itself 15 seconds after being shown.
/// </summary>
public class UISyncIcon : TweenVisible {
  public Transform syncSymbol;
  public Transform syncRotationSymbol;

  public float pulseRate = 1f; // How fast should the symbol pulse in and out (one pulse == 1f) (per secind)
  public float rotationRate = 1f;
  public Vector3 minSyncScale = Vector3.one; // The scale of the spinning syncSymbol when it is at its smallest.
  public Vector3 maxSyncScale = Vector3.one; // The scale of the spinning syncSymbol when it is at its largest.

  protected float _timeOut;

  void Update() {
    // Timeout so this doesn't sit on the screen forever.
    if (_timeOut > 0f) {
      _timeOut -= Time.deltaTime;
      if (_timeOut <= 0f) {
        Hide();
      }
    }

    // Pulsing
    float delta = Time.realtimeSinceStartup * pulseRate;
    delta = delta - Mathf.Floor(delta);
    // Folds the cycle into a triangle wave 0 to 1 to 0, then eases it in and out: 0.25 of a cycle
    // gives 0.5.
    if (delta < .5f) {
      delta *= 2f;
    }
    else {
      delta = 1f - ((delta - .5f) * 2f);
    }

    if (delta < .5f) {
      delta *= 2f;
      delta *= delta;
      delta *= .5f;
    }
    else {
      delta = 1f - delta;
      delta *= 2f;
      delta *= delta;
      delta *= .5f;
      delta = 1f - delta;
    }

    syncSymbol.localScale = Vector3.Lerp(minSyncScale, maxSyncScale, delta);

    // Rotation
    delta = Time.realtimeSinceStartup * rotationRate;
    delta -= Mathf.Floor(delta);
    // Lerping from 360 to 0 turns the symbol clockwise once per cycle.
    syncRotationSymbol.localEulerAngles = new Vector3(0f, 0f, Mathf.Lerp(360f, 0f, delta));
  }

  public override void Show(System.Action callback, float additionalDelay) {
    base.Show(callback, additionalDelay);
    _timeOut = 15f;
  }
}
