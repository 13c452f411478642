/*
 * A row of goal images for a level. Initialize spaces the used images evenly around the row's
 * centre and hides the spare ones. The other methods forward to every image. CollectCounters waits
 * for a completion call from each image before running its own callback once.
 */
using UnityEngine;

public class UIGoalDisplay : TweenVisible
{
    public UIGoalImage[] goalImages;
    public float spacing;

    protected int _collectionCount;
    protected System.Action _collectionCallback;

    public void Initialize(IGoal[] goals, UIStarDisplay stars, UIPointManager points, System.Action collectPointsCallback)
    {
        // Centres the row. Example: 3 goals with spacing 100 give startOffset -100 and positions
        // -100, 0 and 100.
        float startOffset = (goals.Length - 1) * spacing * -0.5f;
        for (int i = 0; i < goalImages.Length; i++)
        {
            // Images beyond the goal count are hidden and left uninitialized.
            if (i >= goals.Length)
            {
                goalImages[i].gameObject.SetActive(false);
                continue;
            }

            goalImages[i].Initialize(goals[i], stars, points, collectPointsCallback);
            var t = goalImages[i].transform;
            t.localPosition = new Vector3(startOffset + (i * spacing), 0f, 0f);
        }
    }

    public void Refresh()
    {
        for (int i = 0; i < goalImages.Length; i++)
        {
            goalImages[i].Refresh();
        }
    }

    public void FadeGoalsIn()
    {
        for (int i = 0; i < goalImages.Length; i++)
        {
            goalImages[i].FadeIn();
        }
    }

    public void FadeGoalsOut()
    {
        for (int i = 0; i < goalImages.Length; i++)
        {
            goalImages[i].FadeOut();
        }
    }

    public void ShowCounters()
    {
        for (int i = 0; i < goalImages.Length; i++)
        {
            goalImages[i].ShowCounter();
        }
    }

    public void CollectCounters(System.Action callback)
    {
        _collectionCount = 0;
        _collectionCallback = callback;

        for (int i = 0; i < goalImages.Length; i++)
        {
            goalImages[i].CollectCounter(OnCollectCounter);
        }
    }

    protected void OnCollectCounter()
    {
        _collectionCount++;
        // Counts against all images, hidden ones included. UIGoalImage.CollectCounter calls back
        // at once, so with 4 images the callback fires on the fourth call.
        if (_collectionCount < goalImages.Length)
            return;

        var temp = _collectionCallback;
        _collectionCallback = null;

        if (temp != null)
            temp();
    }
}
