/*
 * A map button for one level's gate. It reads the shared _TEMP_Progress state each time
 * onCurrentLevelChanged fires. It shows gates ahead of the player and the current gate, and makes
 * only the current one clickable, with one checkmark per gate level already reached. While the
 * gate is current, the button is wrapped in a spiral object. A click opens the gate info through
 * Menu. Initialize must be called before any click or event, because it sets the menu and level.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UIGateButton : MonoBehaviour, IPointerClickHandler
{
    public GameObject checkmark0;
    public GameObject checkmark1;
    public GameObject checkmark2;
    public Transform spiralPrefab;

    protected Menu _menu;
    protected int _level;
    protected Transform _spiral;

    public void Initialize(Menu m, int l)
    {
        _menu = m;
        _level = l;
        RefreshCurrentLevel();

        // Subscribes after the first refresh; OnDestroy removes it from the shared progress
        // object.
        _TEMP_Progress.progress.onCurrentLevelChanged += RefreshCurrentLevel;
    }

    void OnDestroy()
    {
        _TEMP_Progress.progress.onCurrentLevelChanged -= RefreshCurrentLevel;
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        // Clicks do nothing unless this is the current level and the gate level is not negative.
        if (_level != _TEMP_Progress.progress.currentLevel ||
            _TEMP_Progress.progress.currentGateLevel < 0)
        {
            return;
        }

        _menu.ShowGateInfo(_TEMP_Progress.levelsDirectory.organizedGates[_TEMP_Progress.progress.currentLevel], _TEMP_Progress.progress.currentGateLevel);
    }

    protected void RefreshCurrentLevel()
    {
        // Example: currentLevel 3, currentGateLevel 1. Level 3 is current, active and clickable,
        // and only checkmark0 shows. Level 5 is active but not clickable. Level 2 is hidden.
        bool isCurrentLevel = _level == _TEMP_Progress.progress.currentLevel && !(_TEMP_Progress.progress.currentGateLevel < 0);
        gameObject.SetActive(_level > _TEMP_Progress.progress.currentLevel || isCurrentLevel);
        GetComponent<Button>().interactable = isCurrentLevel;
        checkmark0.SetActive(isCurrentLevel && _TEMP_Progress.progress.currentGateLevel > 0);
        checkmark1.SetActive(isCurrentLevel && _TEMP_Progress.progress.currentGateLevel > 1);
        checkmark2.SetActive(isCurrentLevel && _TEMP_Progress.progress.currentGateLevel > 2);

        if (isCurrentLevel)
        {
            CreateSpiral();
        }
        else if (_spiral != null)
        {
            // Moves the button back out of the spiral before destroying it, so the button is not
            // destroyed with it.
            transform.SetParent(_spiral.parent);
            Destroy(_spiral.gameObject);
        }
        
    }

    protected void CreateSpiral()
    {
        // One spiral per button; repeated refreshes while current reuse it.
        if (_spiral != null)
            return;

        _spiral = Instantiate(spiralPrefab);
        _spiral.position = transform.position;
        _spiral.SetParent(transform.parent);
        _spiral.localScale = Vector3.one;

        // The spiral takes the button's place in the parent, and the button becomes its child.
        transform.SetParent(_spiral);
    }
}
