/*
 * Drives one numbered level marker on the level map. Initialize stores the menu and zero-based
 * level index, labels the button with index+1, and subscribes to progress and user-refresh events
 * so the marker redraws itself. RefreshCurrentLevel reads the shared _TEMP_Progress values to
 * choose a locked, completed or current look. The current level gets a spiral parent at once if it
 * was already seen; otherwise it plays a chain that runs DelayedLevelUnlock, then
 * UILevelButtonUnlock.Unlock, then OnUnlockLevel's drop tween, then DelayedShowMarker, which
 * bounces the number and finally calls CreateSpiral.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections;

public class UILevelButton : MonoBehaviour, IPointerClickHandler
{
    public Text text;
    public GameObject star0;
    public GameObject star1;
    public GameObject star2;
    public Sprite shadowlessSprite;
    public Transform spiralPrefab;
    public UILevelButtonUnlock unlockPrefab;

    protected Menu _manager;
    protected int _level;
    protected Transform _spiral;
    protected Button _button;
    protected UILevelButtonUnlock _levelUnlock;
    protected Sprite _defaultSprite;
    protected GoKitLite.TweenReference _textBounceTween;
    protected Vector3 _defaultTextPosition;

    /// <summary>
    /// Must run before anything else, because _button, _level and the event subscriptions are all
    /// set here; the label's resting position is captured before any bounce tween can move it,
    /// since that tween starts only after coroutine delays.
    /// </summary>
    public void Initialize(Menu m, int l)
    {
        _manager = m;
        _level = l;
        _button = GetComponent<Button>();
        _defaultSprite = _button.image.sprite;
        text.text = (_level + 1).ToString();
        RefreshCurrentLevel();
        // OnDestroy removes both subscriptions; without that, the static events would keep calling
        // into a destroyed button.
        _TEMP_Progress.progress.onCurrentLevelChanged += RefreshCurrentLevel;
        SZ3Dynamo.onUserRefreshed += RefreshStars;
        _defaultTextPosition = text.transform.localPosition;
    }

    private void OnDestroy()
    {
        _TEMP_Progress.progress.onCurrentLevelChanged -= RefreshCurrentLevel;
        SZ3Dynamo.onUserRefreshed -= RefreshStars;
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        Debug.Log("eldario: UILevelButton  OnPointerClick as323 ");
        // A click is ignored for levels past the current one, and for the current level while
        // currentGateLevel is zero or more, which matches the unlocked test in
        // RefreshCurrentLevel; for example, currentLevel 4 with gate -1 opens levels 0 to 4, while
        // gate 2 limits it to 0 to 3.
        if(_level > _TEMP_Progress.progress.currentLevel || (_level == _TEMP_Progress.progress.currentLevel && _TEMP_Progress.progress.currentGateLevel >= 0))
        {
            return;
        }

        if(_manager == null)
        {
            return;
        }

        _manager.ShowLevelInfo(_TEMP_Progress.levelsDirectory.levels[_level]);
    }

    public void UnlockLevel()
    {
        if(_levelUnlock == null)
        {
            return;
        }

        _levelUnlock.Unlock(OnUnlockLevel);
        // Clearing the reference makes a second call a no-op, so the unlock animation and its
        // callback run at most once per instance.
        _levelUnlock = null;
    }

    protected void RefreshCurrentLevel()
    {
        bool unlocked = _level < _TEMP_Progress.progress.currentLevel || (_level == _TEMP_Progress.progress.currentLevel && _TEMP_Progress.progress.currentGateLevel < 0);
        _button.interactable = unlocked;
        text.gameObject.SetActive(unlocked);

        // Any marker that is not the playable current level loses its spiral; it is moved back
        // under the spiral's parent first, because destroying the spiral while still its child
        // would destroy this button as well.
        if(_TEMP_Progress.progress.currentLevel != _level || _TEMP_Progress.progress.currentGateLevel >= 0)
        {
            if(_spiral != null)
            {
                transform.SetParent(_spiral.parent);
                SpriteState state = _button.spriteState;
                state.highlightedSprite = _defaultSprite;
                _button.spriteState = state;
                _button.image.sprite = _defaultSprite;
                Destroy(_spiral.gameObject);
                text.gameObject.SetActive(true);
                _textBounceTween.stop(false);
                text.transform.localPosition = _defaultTextPosition;
            }
        }

        if(_TEMP_Progress.progress.currentLevel == _level && _TEMP_Progress.progress.currentGateLevel < 0)
        {
            // A lastSeenCurrentLevel equal to this level means the unlock was already shown, so
            // the spiral appears at once; otherwise the unlock overlay is placed over the button,
            // the number and button image are hidden, and the reveal starts after a delay.
            if(_TEMP_Progress.lastSeenCurrentLevel == _level)
            {
                CreateSpiral();
            }
            else
            {
                _levelUnlock = Instantiate(unlockPrefab);
                _levelUnlock.transform.position = transform.position;
                _levelUnlock.transform.SetParent(transform.parent);
                _levelUnlock.transform.localScale = Vector3.one;
                text.gameObject.SetActive(false);
                _button.image.color = Color.clear;
                StartCoroutine(DelayedLevelUnlock());
            }

            // Both the normal and the highlighted sprite switch to shadowlessSprite, so hovering
            // does not bring the shadowed default back.
            SpriteState state = _button.spriteState;
            state.highlightedSprite = shadowlessSprite;
            _button.spriteState = state;
            _button.image.sprite = shadowlessSprite;
        }

        RefreshStars();
    }

    protected void RefreshStars()
    {
        // Stars show only for completed levels, meaning an index below currentLevel; a stars value
        // of 2 turns on star0 and star1 and leaves star2 off.
        bool completed = _level < _TEMP_Progress.progress.currentLevel;
        int stars = _TEMP_Progress.levelsDirectory.levels[_level].stars;
        if(completed)
        {
            star0.SetActive(stars >= 1);
            star1.SetActive(stars >= 2);
            star2.SetActive(stars >= 3);
        }
        else
        {
            star0.SetActive(false);
            star1.SetActive(false);
            star2.SetActive(false);
        }
    }

    protected void OnUnlockLevel()
    {
        _button.image.color = new Color(1f, 1f, 1f, 1f);
        Transform trans = transform;
        Vector3 target = trans.localPosition;
        // The button is lifted 2000 units above its resting local position and tweened back down
        // over 0.3 s, so it appears to drop into place before OnDropMarker runs.
        trans.localPosition += new Vector3(0f, 2000f, 0f);
        GoKitLite.instance.localPositionTo(trans, 0.3f, target, 0f, GoKitLiteEasing.Quadratic.EaseOut, false, false).setCompletionHandler(OnDropMarker);
    }

    protected void OnDropMarker()
    {
        StartCoroutine(DelayedShowMarker());
    }

    protected void CreateSpiral()
    {
        // This guard stops repeated calls, from RefreshCurrentLevel and from DelayedShowMarker,
        // from creating a second spiral.
        if(_spiral != null)
        {
            return;
        }

        _spiral = Instantiate(spiralPrefab);
        _spiral.position = transform.position;
        _spiral.SetParent(transform.parent);
        _spiral.localScale = Vector3.one;
        // The spiral takes the button's old position under the same parent, and the button becomes
        // its child, so the spiral's transform now carries the button.
        transform.SetParent(_spiral);
    }

    protected IEnumerator DelayedLevelUnlock()
    {
        // Five empty frames and then one second pass before UnlockLevel runs.
        for(int i = 0; i < 5; ++i)
        {
            yield return null;
        }

        yield return new WaitForSeconds(1f);

        UnlockLevel();
    }

    protected IEnumerator DelayedShowMarker()
    {
        yield return new WaitForSeconds(0.1f);

        text.gameObject.SetActive(true);
        Transform textTransform = text.transform;
        Vector3 target = textTransform.localPosition;
        // The number starts 40 units above its resting spot and bounces back over 1 s, restarting
        // on loop; the tween reference is kept so RefreshCurrentLevel can stop it and restore
        // _defaultTextPosition.
        textTransform.localPosition += new Vector3(0f, 40f, 0f);
        _textBounceTween = GoKitLite.instance.localPositionTo(textTransform, 1f, target, 0f, GoKitLiteEasing.Bounce.EaseOut, false, false).setLoopType(GoKitLite.LoopType.RestartFromBeginning, 0).getReference();
        _TEMP_Progress.OnSeenCurrentLevel();

        yield return new WaitForSeconds(0.1f);

        CreateSpiral();
    }
}
