/*
 * Keeps a running tally of points and bonus points for one UIGoalImage and shows them as two
 * labels that pop in size on each gain. While hidden, points go straight to the image instead.
 * OnHidden hands the combined tallies to the image and resets everything. Initialize must run
 * before any points arrive, because it sets the image, colours and base scales.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIGoalImageCounter : TweenVisible
{
    public Text count;
    public Text bonus;

    protected UIGoalImage _image;

    protected int _count;
    protected int _rawCount;
    protected int _bonus;
    protected int _rawBonus;
    protected System.Action _hiddenCallback;

    protected Transform _countTransform;
    protected Transform _bonusTransform;

    protected float _countScaleTimer;
    protected float _bonusScaleTimer;

    protected Vector3 _defaultCountScale;
    protected Vector3 _defaultBonusScale;

    void Update()
    {
        if (_countScaleTimer > 0f)
        {
            // The pop size follows the running total, so larger tallies start from a larger scale
            // and ease back over 0.2 seconds.
            float s = _count * 0.1f;

            _countScaleTimer -= Time.deltaTime;
            _countTransform.localScale = Vector3.Lerp(_defaultCountScale, _defaultCountScale + new Vector3(s, s, s), _countScaleTimer / 0.2f);
        }

        if (_bonusScaleTimer > 0f)
        {
            float s = _bonus * 0.1f;

            _bonusScaleTimer -= Time.deltaTime;
            _bonusTransform.localScale = Vector3.Lerp(_defaultBonusScale, _defaultBonusScale + new Vector3(s, s, s), _bonusScaleTimer / 0.2f);
        }
    }

    public override void Show(System.Action callback, float additionalDelay)
    {
        // Show resets both tallies and texts and hides both labels; a label reappears only when
        // its first points arrive.
        _count = 0;
        _rawCount = 0;
        _bonus = 0;
        _rawBonus = 0;
        count.text = "+0";
        bonus.text = "Smash Kill +0";
        count.gameObject.SetActive(false);
        bonus.gameObject.SetActive(false);
    }

    public void Initialize(UIGoalImage i, Color c)
    {
        _image = i;

        count.color = c;
        bonus.color = c;

        _countTransform = count.transform;
        _bonusTransform = bonus.transform;

        _defaultCountScale = _countTransform.localScale;
        _defaultBonusScale = _bonusTransform.localScale;

        this.visible = false;
    }

    public void OnCollectPoints(int points, int rawPoints)
    {
        SFXManager.PlaySound("point_tally");
        // Hidden counters pass points through at once, so no tally builds up.
        if (!visible)
        {
            _image.OnCollectPoints(points, rawPoints);
            return;
        }


        // A zero tally means this is the first gain since the reset, which is when the label is
        // activated.
        if (_count == 0)
            count.gameObject.SetActive(true);

        _count += points;
        _rawCount += rawPoints;
        count.text = "+" + _count;

        // Example: a tally of 5 sets the label to 1.5 times its default scale when the default is
        // 1.
        float s = _count * 0.1f;
        _countTransform.localScale = _defaultCountScale + new Vector3(s, s, s);
        _countScaleTimer = 0.2f;

        // The goal icon pops in proportion to the running tally, not only the latest points.
        _image.CollectPointScale(_count);
    }

    public void OnCollectBonus(int points, int rawPoints)
    {
        SFXManager.PlaySound("point_tally");

        if (!visible)
        {
            _image.OnCollectPoints(points, rawPoints);
            return;
        }

        if (_bonus == 0)
            bonus.gameObject.SetActive(true);

        _bonus += points;
        _rawBonus += rawPoints;
        bonus.text = "Smash Kill +"+_bonus;

        float s = _bonus * 0.1f;
        _bonusTransform.localScale = _defaultBonusScale + new Vector3(s, s, s);
        _bonusScaleTimer = 0.2f;
        _image.CollectPointScale(_bonus); 
    }

    /// <summary>
    /// Invokes the callback at once with nothing collected; the tallies reach the image through
    /// OnHidden.
    /// </summary>
    public void Collect(System.Action callback)
    {
        if (callback != null)
            callback();
    }

    protected void OnHidden()
    {
        // Forwards the sum of regular and bonus points in a single call, raw values included.
        _image.OnCollectPoints(_count + _bonus, _rawCount + _rawBonus);

        _count = 0;
        _bonus = 0;
        _rawCount = 0;
        _rawBonus = 0;

        count.text = "+0";
        bonus.text = "Smash Kill +0";

        var callback = _hiddenCallback;
        _hiddenCallback = null;

        if (callback != null) callback();
    }

}
