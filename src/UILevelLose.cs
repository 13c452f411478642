/*
 * Level-lost popup. Show fills one goal display per goal and hides unused slots, plays the lose
 * sound, shows the character image and stores the restart callback, then opens through the base
 * UIPopup Show. Restart closes the popup and passes that callback on; ClosePopup clears the
 * callback and hides the character.
 */
using UnityEngine;
using UnityEngine.UI;

public class UILevelLose : UIPopup
{
    public UIZombieGoalCompletion[] goalImages;
    public Image characterImage;
    public TweenVisible characterImageTween;

    protected System.Action _restartCallback;

    public void Show(IGoal[] goals, Sprite character, System.Action onRestart, System.Action onClose)
    {
        Debug.Log("eldario: UILevelLose Show sdf23232");

        new AndroidJavaClass("com.eldario.lormevia.u2jgame").CallStatic("showPosAds", "intervalgameover", "UILevelLose Show  intervalgameover");

        for(int i = 0; i < goalImages.Length; ++i)
        {
            if(i >= goals.Length)
            {
                goalImages[i].gameObject.SetActive(false);
            }
            else
            {
                goalImages[i].gameObject.SetActive(true);
                goalImages[i].SetGoal(goals[i], true);
            }
        }

        SFXManager.PlaySound("level_lose");

        characterImage.sprite = character;
        characterImageTween.Show();

        _restartCallback = onRestart;

        Show(null, onClose);
    }

    public void Restart()
    {
        ClosePopup(_restartCallback);
    }

    protected override void ClosePopup(System.Action callback)
    {
        // The field is cleared after Restart has already passed it in as the argument, so
        // restarting still runs it, but a later plain close does not.
        _restartCallback = null;
        characterImageTween.Hide();
        base.ClosePopup(callback);
    }
}
