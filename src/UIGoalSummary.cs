/*
 * An intro panel shown at the start of a level with goals, character and a heading. IntroduceLevel
 * fills it and starts the show tween. When the show tween finishes, a coroutine waits showDuration
 * seconds and hides the panel, handing the stored callback to Hide. When the hide tween finishes,
 * the callback is dropped and the object is deactivated.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIGoalSummary : TweenVisibleContainer
{
    public UIZombieGoal[] goalImages;
    public Image playerImage;
    public Text playerName;
    public Text levelInstructions;
    public SoundCollection sounds;

    public float showDuration = 2f;
    protected System.Action _onFinish;


    public void IntroduceLevel(IGoal[] goals, Character character, int levelIndex, System.Action callback)
    {
        for (int i = 0; i < goalImages.Length; i++)
        {
            // Goal slots beyond the goal count are deactivated and left unset.
            goalImages[i].gameObject.SetActive(i < goals.Length);
            if (i < goals.Length)
                goalImages[i].SetGoal(goals[i], true);
        }
        playerImage.sprite = character.sprite;
        playerName.text = character.displayName;
        // No goals shows the kill-all text; otherwise levelIndex 4 shows the DAY text followed by
        // 5, and a negative index shows the daily-level text.
        levelInstructions.text = goals.Length == 0 ? Language.Get("KILL_ALL_ZOMBIES") : levelIndex >= 0 ? Language.Get("DAY") + " " + (levelIndex + 1) : Language.Get("DAILY_LEVEL");
        // Called back when the timed hide ends.
        _onFinish = callback;
        gameObject.SetActive(true);
        Show(null, 0f);
    }

    public override void Show(System.Action callback, float additionalDelay)
    {
        sounds.PlaySound("intro_begin");

        base.Show(callback, additionalDelay);
    }

    protected override void OnTweenFinished()
    {
        base.OnTweenFinished();

        // After the show tween it waits for the timed hide; after the hide tween it drops the
        // callback and deactivates.
        if (_visible)
            StartCoroutine(DelayedHide());
        else
        {
            _onFinish = null;
            gameObject.SetActive(false);
        }
    }

    protected void Disable()
    {
        gameObject.SetActive(false);
        visible = false;
    }

    protected IEnumerator DelayedHide()
    {
        // Uses scaled time, so a zero timeScale would delay the hide.
        yield return new WaitForSeconds(showDuration);
        // _onFinish is the callback IntroduceLevel was given.
        Hide(_onFinish);
    }
}
