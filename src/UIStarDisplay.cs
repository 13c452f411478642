/*
 * Fills a progress bar from the summed goal counts and lights three stars as the bar passes one
 * third, two thirds and full. Initialize sets the three point thresholds and UpdatePoints sets the
 * current total. LateUpdate turns these into a bar value every frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIStarDisplay : TweenVisible {
  public Image imageBar;

  public UIStar star_0;
  public UIStar star_1;
  public UIStar star_2;

  protected UIProgressBar _progressBar;

  protected int _starPoints_0;
  protected int _starPoints_1;
  protected int _starPoints_2;

  protected int _points;

  /// <summary>
  /// Position of the next star to earn, or of the last star once the second is lit.
  /// </summary>
  public Vector3 starPosition {
    get {
      if (star_2.activated || star_1.activated) {
        return star_2.transform.position;
      }
      else if (star_0.activated) {
        return star_1.transform.position;
      }
      return star_0.transform.position;
    }
  }

  protected override void Awake() {
    base.Awake();
    _progressBar = new UIProgressBar(imageBar, .25f);
  }

  void LateUpdate() {
    // Each segment divides by the gap between two thresholds, so Initialize must run first with
    // increasing values.
    if (_points < _starPoints_0) {
      // Each threshold owns about a third of the bar. With thresholds 100, 200 and 400 and 150
      // points, the value is .33 + 50/100 * .33 = .495.
      _progressBar.currentValue = (float)_points / _starPoints_0 * .33f;
    }
    else if (_points < _starPoints_1) {
      _progressBar.currentValue = .33f + (float)(_points - _starPoints_0) / (_starPoints_1 - _starPoints_0) * .33f;
    }
    else {
      _progressBar.currentValue = .66f + (float)(_points - _starPoints_1) / (_starPoints_2 - _starPoints_1) * .34f;
    }

    _progressBar.Update();

    // Tested against fillValue rather than the value just set, and stars are only ever switched on
    // here.
    if (_progressBar.fillValue >= .33f && !star_0.activated) {
      star_0.activated = true;
    }

    if (_progressBar.fillValue >= .66f && !star_1.activated) {
      star_1.activated = true;
    }

    if (_progressBar.full && !star_2.activated) {
      star_2.activated = true;
    }
  }

  public void Initialize(int sP0, int sP1, int sP2) {
    _starPoints_0 = sP0;
    _starPoints_1 = sP1;
    _starPoints_2 = sP2;
  }

  public void UpdatePoints(IGoal[] goals) {
    // Rebuilt from scratch on each call by summing every goal's count.
    _points = 0;

    for (int i = 0; i < goals.Length; i++) {
      _points += goals[i].count;
    }
  }
}
