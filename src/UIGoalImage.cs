/*
 * Shows one IGoal as an icon, a count label or checkmark, and an optional colour bar. Initialize
 * registers the image with its goal and takes the star display and point manager as fly-to
 * targets. Points collected through OnCollectPoints are added to the goal, play a sound, briefly
 * enlarge the icon and notify a callback. FadeIn and FadeOut tween the canvas group alpha over 0.2
 * seconds.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIGoalImage : TweenVisible
{
    public Text goalText;
    public Image image;
    public Image colorBar;
    public Image checkMark;
    public CanvasGroup fadeGroup;

    protected IGoal _goal;
    protected System.Action _onCollectPoints;

    protected UIStarDisplay _stars;
    protected UIPointManager _points;

    protected float _startingAlpha;
    protected GoKitLite.TweenReference _tweenReference;

    protected System.Action _collectCallback;

    protected Transform _imageTransform;
    protected float _imageScaleCounter;

    protected Vector3 _defaultImageScale;
    protected Vector3 _targetImageScale;

    void Update()
    {
        // The counter runs from 0.2 down to 0, so t goes from 1 to 0 and the icon shrinks from the
        // enlarged scale back to its default. Vector3.Lerp clamps t, so a negative final counter
        // lands exactly on the default.
        if (_imageScaleCounter > 0f)
        {
            _imageScaleCounter -= Time.deltaTime;
            _imageTransform.localScale = Vector3.Lerp(_defaultImageScale, _targetImageScale, _imageScaleCounter / 0.2f);
        }
    }

    public void Initialize(IGoal g, UIStarDisplay stars, UIPointManager points, System.Action collectPointsCallback)
    {
        _goal = g;
        // Registers this image with its goal before the first Refresh.
        _goal.SetDisplay(this);
        _stars = stars;
        _points = points;

        image.sprite = g.sprite;
        
	    if (colorBar != null)    
            colorBar.color = g.color;
	    
        // The checkmark starts fully transparent.
        checkMark.color = new Color(1f, 1f, 1f, 0f);
        
        _onCollectPoints = collectPointsCallback;
        
        Refresh();

        _imageTransform = image.transform;
        // The default scale is captured here; CollectPointScale and Update both scale relative to
        // it.
        _defaultImageScale = _imageTransform.localScale;
    }

    public void ShowCounter()
    {

    }

    public void CollectCounter(System.Action callback)
    {
        _collectCallback = callback;
        DoCollectCounter();
    }

    public void CollectPoints(UIPointDisplay d, int points, int multiplier)
    {
        // Points fly to the star display while this image is hidden, and to the icon otherwise.
        if (!visible)
            d.MoveToTarget(_stars.starPosition, points, multiplier, _points.pointSplatter, OnCollectPoints);
        else
            d.MoveToTarget(image.transform.position, points, multiplier, _points.pointSplatter, OnCollectPoints);
    }

    public void CollectPoints(UIPointDisplay d, int points, int multiplier, Color c)
    {
        if (!visible)
            d.Show(points, multiplier, c, _stars.starPosition, _points.pointSplatter, OnCollectPoints);
        else
            d.Show(points, multiplier, c, image.transform.position, _points.pointSplatter, OnCollectPoints);
    }

    public void Refresh()
    {
        if (_goal == null)
            return;

        if (_goal.count >= _goal.amountNeeded)
        {
            // A completed goal hides its text through alpha rather than deactivating it, and shows
            // the checkmark.
            goalText.color = new Color(1f, 1f, 1f, 0f);
            checkMark.color = new Color(1f, 1f, 1f, 1f);
        }
        else
        {
            goalText.text = _goal.count + "/" + _goal.amountNeeded;

            // The colours are only reset while the text object is inactive; otherwise only the
            // text changes.
            if (!goalText.gameObject.activeSelf)
            {
                goalText.color = new Color(1f, 1f, 1f, 1f);
                checkMark.color = new Color(1f, 1f, 1f, 0f);
            }
        }
    }

    public void FadeIn()
    {
        // Stops the previous fade and starts from the current alpha, so reversing mid-fade does
        // not jump.
        _tweenReference.stop(false);
        _startingAlpha = fadeGroup.alpha;
        _tweenReference = GoKitLite.instance.customAction(transform, 0.2f, DoFadeIn, 0f, GoKitLiteEasing.Quadratic.EaseOut).getReference();
    }

    public void FadeOut()
    {
        _tweenReference.stop(false);
        _startingAlpha = fadeGroup.alpha;
        _tweenReference = GoKitLite.instance.customAction(transform, 0.2f, DoFadeOut, 0f, GoKitLiteEasing.Quadratic.EaseIn).getReference();
    }

    public void OnCollectPoints(int points, int rawPoints)
    {
        if (_goal == null)
            return;

        // The old completion state is kept so the completion sound plays only on the call that
        // completes the goal.
        bool prev = _goal.complete;
        _goal.CountPoints(points, rawPoints);

        if (!prev && _goal.complete)
            SFXManager.PlaySound("point_complete");
        else
            SFXManager.PlaySound("point_tally");

        CollectPointScale(points);

        if (_onCollectPoints != null)
            _onCollectPoints();

        Refresh();
    }

    public void CollectPointScale(int points)
    {
        _imageScaleCounter = 0.2f;
        // Example: 3 points add 0.3 to each axis of the default scale, and Update eases it back
        // over 0.2 seconds.
        float s = 0.1f * points;
        _targetImageScale = _defaultImageScale + new Vector3(s, s, s);
        _imageTransform.localScale = _targetImageScale;
    }

    protected void DoFadeIn(Transform trans, float t)
    {
        fadeGroup.alpha = Mathf.Lerp(_startingAlpha, 1f, t);
    }

    protected void DoFadeOut(Transform trans, float t)
    {
        // Faded-out goals stay partly visible, at alpha 0.25.
        fadeGroup.alpha = Mathf.Lerp(_startingAlpha, 0.25f, t);
    }

    /// <summary>
    /// The callback is cleared before invoking, so it runs at most once per CollectCounter.
    /// </summary>
    protected void DoCollectCounter()
    {
        var temp = _collectCallback;
        _collectCallback = null;

        if (temp != null)
            temp();
    }
}
