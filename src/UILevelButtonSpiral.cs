/*
 * Starts a looping linear tween that turns the spiral child toward -360 degrees on z each second,
 * restarting from the beginning.
 */
using UnityEngine;

public class UILevelButtonSpiral : MonoBehaviour
{
    public Transform spiral;

    private void Start()
    {
        GoKitLite.instance.rotationTo(spiral, 1f, new Vector3(0f, 0f, -360f), 0f, GoKitLiteEasing.Linear.EaseNone, true, false).setLoopType(GoKitLite.LoopType.RestartFromBeginning);
    }
}
