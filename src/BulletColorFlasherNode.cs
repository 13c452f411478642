/*
 * On each activation, starts a coroutine that fades a color from its current value to swapColor
 * over flashTime seconds, then passes the activation on without waiting for the fade. GetColor and
 * SetColor are hooks for subclasses; here they return white and do nothing.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class BulletColorFlasherNode : BulletNode
{
    public Color swapColor;
    public float flashTime;

    protected override void OnActivated(Bullet b, Vector3 force)
    {
        StartCoroutine(FlashColor());
        base.OnActivated(b, force);
    }

    protected override void OnActivated(Bullet b, Vector3 force, RaycastHit h)
    {
        StartCoroutine(FlashColor());
        base.OnActivated(b, force, h);
    }

    protected IEnumerator FlashColor()
    {
        Color start = GetColor();
        float time = 0.0f;
        // With a flashTime of zero or less the loop is skipped and swapColor is set at once.
        while (time < flashTime)
        {
            time += Time.deltaTime;
            SetColor(Color.Lerp(start, swapColor, time / flashTime));
            yield return null;
        }
        SetColor(swapColor);
    }

    protected virtual void SetColor(Color c) { }
    protected virtual Color GetColor() { return Color.white; }
}
