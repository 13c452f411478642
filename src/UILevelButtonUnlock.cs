/*
 * Plays the unlock effect over a level marker. Unlock stores the finish callback, enlarges and
 * fades the blocker over 0.2 s, and starts the explosion animation. DelayedDeactivate polls each
 * frame until the animator reports that state, waits for the state's length, invokes the callback
 * and destroys this object.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class UILevelButtonUnlock : MonoBehaviour
{
    public Image blocker;
    public Animator explosion;
    public string animationName;

    protected System.Action _finishCallback;

    public void Unlock(System.Action onFinish)
    {
        _finishCallback = onFinish;
        GoKitLite.instance.customAction(blocker.transform, 0.2f, DoScale, 0f, GoKitLiteEasing.Quadratic.EaseOut);
        explosion.gameObject.SetActive(true);
        explosion.Play(animationName, 0, 0f);
        StartCoroutine(DelayedDeactivate());
    }

    protected void DoScale(Transform trans, float t)
    {
        // At t 0.5 the blocker is 1.5 times its size with alpha 0.5; at t 1 it is twice its size
        // and fully transparent.
        float scale = Mathf.Lerp(1f, 2f, t);
        trans.localScale = new Vector3(scale, scale, scale);
        blocker.color = new Color(1f, 1f, 1f, 1f - t);
    }

    protected IEnumerator DelayedDeactivate()
    {
        float timeToWaitForAnimation = 0f;
        while (true)
        {
            AnimatorStateInfo info = explosion.GetCurrentAnimatorStateInfo(0);
            if (info.IsName(animationName))
            {
                timeToWaitForAnimation = info.length;
                break;
            }
            else
            {
                yield return 0;
            }
        }
        
        yield return new WaitForSeconds(timeToWaitForAnimation);

        if (_finishCallback != null)
        {
            _finishCallback();
        }

        Destroy(gameObject);
    }
}
