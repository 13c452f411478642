/*
 * Captures a set of RectTransform values, each with its own on/off flag, and writes the enabled
 * ones back onto a RectTransform. GoKitLiteRectValue pairs one Vector2 with its flag, and
 * GoKitLiteRectSettings holds seven of them, one per RectTransform property.
 */
using UnityEngine;

[System.Serializable]
public class GoKitLiteRectValue
{
    public Vector2 targetValue;
    public bool enabled;

    public GoKitLiteRectValue (Vector2 t, bool e)
    {
        targetValue = t;
        enabled = e;
    }
}

[System.Serializable]
public class GoKitLiteRectSettings
{
    // constructor to populate everything from a rect transform
    public GoKitLiteRectSettings (GoKitLiteRectSettings g, RectTransform r)
    {
        // Each value is read from r, but each enabled flag is copied from g. So g and all seven of
        // its entries must be non-null, or a NullReferenceException is thrown.
        anchoredPosition = new GoKitLiteRectValue(r.anchoredPosition, g.anchoredPosition.enabled);
        anchorMax = new GoKitLiteRectValue(r.anchorMax, g.anchorMax.enabled);
        anchorMin = new GoKitLiteRectValue(r.anchorMin, g.anchorMin.enabled);
        offsetMax = new GoKitLiteRectValue(r.offsetMax, g.offsetMax.enabled);
        offsetMin = new GoKitLiteRectValue(r.offsetMin, g.offsetMin.enabled);
        pivot = new GoKitLiteRectValue(r.pivot, g.pivot.enabled);
        sizeDelta = new GoKitLiteRectValue(r.sizeDelta, g.sizeDelta.enabled);
    }

    /// <summary>
    /// Writes happen in a fixed order. Unity derives offsets, size and anchored position from
    /// shared values, so a later enabled entry such as sizeDelta can override what an earlier one
    /// set.
    /// </summary>
    public void SnapTransform (RectTransform r)
    {
        if (anchoredPosition.enabled)
            r.anchoredPosition = anchoredPosition.targetValue;
        if (anchorMax.enabled)
            r.anchorMax = anchorMax.targetValue;
        if (anchorMin.enabled)
            r.anchorMin = anchorMin.targetValue;
        if (offsetMax.enabled)
            r.offsetMax = offsetMax.targetValue;
        if (offsetMin.enabled)
            r.offsetMin = offsetMin.targetValue;
        if (pivot.enabled)
            r.pivot = pivot.targetValue;
        if (sizeDelta.enabled)
            r.sizeDelta = sizeDelta.targetValue;
    }


    public GoKitLiteRectValue anchoredPosition;
    public GoKitLiteRectValue anchorMax;
    public GoKitLiteRectValue anchorMin;
    public GoKitLiteRectValue offsetMax;
    public GoKitLiteRectValue offsetMin;
    public GoKitLiteRectValue pivot;
    public GoKitLiteRectValue sizeDelta;
}
