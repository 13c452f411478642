/*
 * Shows the levels directory version and counts rapid taps on it.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UIVersionButton : MonoBehaviour, IPointerClickHandler {
  public Text versionText;

  protected int _counter;
  protected float _counterTimer;

  void Start() {
    versionText.text = Language.Get("VERSION") + " " + _TEMP_Progress.levelsDirectory.version;
  }

  void Update() {
    if (_counterTimer <= 0f) {
      return;
    }

    _counterTimer -= Time.deltaTime;
    if (_counterTimer <= 0f) {
      _counter = 0;
    }
  }

  public void OnPointerClick(PointerEventData data) {
    _counter++;
    // Each tap restarts a one-second window, and Update resets the count when the window runs out.
    // Ten taps, each less than a second apart, reach the branch below.
    _counterTimer = 1f;
    if (_counter == 10) {
      _counter = 0;
      // The counter goes back to zero, so another ten taps are needed.
      Debug.Log("yyxx: UIVersionButton  OnPointerClick email  asdas323 ");
    }
  }
}
