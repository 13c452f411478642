/*
 * Holds one set of tween timing and turns it into GoKitLite tweens on transforms, rect transforms
 * and rigidbodies. Each starter method asks the shared GoKitLite.instance for a tween with the
 * stored duration, the stored delay plus the caller's extra delay, and the easing's function. It
 * then adds looping and the optional curve, attaches the callback and returns a reference. The
 * stream constructor and Serialize mirror each other, so settings can be saved and loaded from a
 * binary stream.
 */
using UnityEngine;
using System.IO;

/// <summary>
/// Saved tween timing. The binary layout is easing (2 bytes), duration, delay, loop type byte and
/// loop count, 14 bytes in all.
/// </summary>
[System.Serializable]
public class SerializedGoKitSettings
{
    /// <summary>
    /// Comes first in the binary form and reads and writes its own bytes; every starter method
    /// passes its function to GoKitLite.
    /// </summary>
    public SerializedGoKitEasing easing;
    public float duration, delay;
    /// <summary>
    /// Saved as a single byte, so only enum values from 0 to 255 survive a save and load unchanged.
    /// </summary>
    public GoKitLite.LoopType loopType;
    /// <summary>
    /// Used only together with a loopType other than None; otherwise it never reaches the tween.
    /// </summary>
    public int loopCount;

    /// <summary>
    /// The animation curve settings are never written to or read from the binary form, so they keep
    /// their defaults after a load.
    /// </summary>
    public bool useAnimationCurve;
    /// <summary>
    /// Applied only while useAnimationCurve is true; after the stream constructor it holds the C#
    /// default of null, and useAnimationCurve is false.
    /// </summary>
    public AnimationCurve animationCurve;


    /// <summary>
    /// Must read the fields in the order Serialize writes them. Any change has to be made on both
    /// sides.
    /// </summary>
    public SerializedGoKitSettings (BinaryReader reader)
    {
        // Easing is read before anything else because Serialize writes it first.
        easing = new SerializedGoKitEasing(reader);

        duration = reader.ReadSingle();
        delay = reader.ReadSingle();
        // ReadByte pairs with the byte cast in Serialize; reading a wider value here would shift
        // loopCount onto the wrong bytes.
        loopType = (GoKitLite.LoopType)reader.ReadByte();
        loopCount = reader.ReadInt32();
    }


    /// <summary>
    /// The final delay is the stored delay plus additionalDelay. For example, 0.2 + 0.3 starts the
    /// tween after 0.5 s. Looping is set only when a loop type is chosen.
    /// </summary>
    public GoKitLite.TweenReference PositionTo (Transform t, Vector3 pos, System.Action callback = null, float additionalDelay = 0, bool ignoreTimescale = false, bool isRelative = false)
    {
        // Only the delay is adjusted per call; duration and easing always come from the stored
        // settings.
        var tween = GoKitLite.instance.positionTo(t, duration, pos, delay + additionalDelay, easing.function, isRelative, ignoreTimescale);
        // With LoopType.None, setLoopType is skipped and loopCount is ignored.
        if (loopType != GoKitLite.LoopType.None)
            tween.setLoopType(loopType, loopCount);

        if (useAnimationCurve)
            tween.setAnimationCurve(animationCurve);

        // The completion handler is attached last, and a null callback is passed through as given.
        return tween.setCompletionHandler(callback).getReference();
    }


    /// <summary>
    /// Same steps as PositionTo, but the tween targets the local position.
    /// </summary>
    public GoKitLite.TweenReference LocalPositionTo (Transform t, Vector3 pos, System.Action callback = null, float additionalDelay = 0, bool ignoreTimescale = false, bool isRelative = false)
    {
        var tween = GoKitLite.instance.localPositionTo(t, duration, pos, delay + additionalDelay, easing.function, isRelative, ignoreTimescale);
        if (loopType != GoKitLite.LoopType.None)
            tween.setLoopType(loopType, loopCount);

        if (useAnimationCurve)
            tween.setAnimationCurve(animationCurve);

        return tween.setCompletionHandler(callback).getReference();
    }


    /// <summary>
    /// Same steps as PositionTo, with target handed to GoKitLite's rotation tween.
    /// </summary>
    public GoKitLite.TweenReference RotationTo (Transform t, Vector3 target, System.Action callback = null, float additionalDelay = 0, bool ignoreTimescale = false, bool isRelative = false)
    {
        var tween = GoKitLite.instance.rotationTo(t, duration, target, delay + additionalDelay, easing.function, isRelative, ignoreTimescale);
        if (loopType != GoKitLite.LoopType.None)
            tween.setLoopType(loopType, loopCount);

        if (useAnimationCurve)
            tween.setAnimationCurve(animationCurve);

        return tween.setCompletionHandler(callback).getReference();
    }


    /// <summary>
    /// Local-space version of RotationTo, with the same steps.
    /// </summary>
    public GoKitLite.TweenReference LocalRotationTo (Transform t, Vector3 target, System.Action callback = null, float additionalDelay = 0, bool ignoreTimescale = false, bool isRelative = false)
    {
        var tween = GoKitLite.instance.localRotationTo(t, duration, target, delay + additionalDelay, easing.function, isRelative, ignoreTimescale);
        if (loopType != GoKitLite.LoopType.None)
            tween.setLoopType(loopType, loopCount);

        if (useAnimationCurve)
            tween.setAnimationCurve(animationCurve);

        return tween.setCompletionHandler(callback).getReference();
    }


    /// <summary>
    /// Same steps as PositionTo, tweening scale toward target.
    /// </summary>
    public GoKitLite.TweenReference ScaleTo (Transform t, Vector3 target, System.Action callback = null, float additionalDelay = 0, bool ignoreTimescale = false, bool isRelative = false)
    {
        var tween = GoKitLite.instance.scaleTo(t, duration, target, delay + additionalDelay, easing.function, isRelative, ignoreTimescale);
        if (loopType != GoKitLite.LoopType.None)
            tween.setLoopType(loopType, loopCount);

        if (useAnimationCurve)
            tween.setAnimationCurve(animationCurve);

        return tween.setCompletionHandler(callback).getReference();
    }


    /// <summary>
    /// GoKitLite drives the given action over the duration instead of a built-in property, so this
    /// overload has no isRelative argument.
    /// </summary>
    public GoKitLite.TweenReference CustomAction (Transform t, System.Action<Transform, float> action, System.Action callback = null, float additionalDelay = 0, bool ignoreTimescale = false)
    {
        var tween = GoKitLite.instance.customAction(t, duration, action, delay + additionalDelay, easing.function, ignoreTimescale);
        if (loopType != GoKitLite.LoopType.None)
            tween.setLoopType(loopType, loopCount);

        if (useAnimationCurve)
            tween.setAnimationCurve(animationCurve);

        return tween.setCompletionHandler(callback).getReference();
    }


    /// <summary>
    /// The rect settings object is passed to GoKitLite unchanged and carries the targets, so this
    /// overload has no isRelative argument.
    /// </summary>
    public GoKitLite.TweenReference RectTweenTo (RectTransform t, GoKitLiteRectSettings settings, System.Action callback = null, float additionalDelay = 0, bool ignoreTimescale = false)
    {
        var tween = GoKitLite.instance.rectTweenTo(t, duration, settings, delay + additionalDelay, easing.function, ignoreTimescale);
        if (loopType != GoKitLite.LoopType.None)
            tween.setLoopType(loopType, loopCount);

        if (useAnimationCurve)
            tween.setAnimationCurve(animationCurve);

        return tween.setCompletionHandler(callback).getReference();
    }


    /// <summary>
    /// Takes no ignoreTimescale argument and returns a PhysicsTweenReference instead of a
    /// TweenReference.
    /// </summary>
    public GoKitLite.PhysicsTweenReference PhysicsPositionTo (Rigidbody r, Vector3 pos, System.Action callback = null, float additionalDelay = 0)
    {
        // Position tweens pass false and rotation tweens pass true as the last argument to the
        // GoKitLite call.
        var tween = GoKitLite.instance.physicsPositionTo(r, duration, pos, delay + additionalDelay, easing.function, false);
        if (loopType != GoKitLite.LoopType.None)
            tween.setLoopType(loopType, loopCount);

        if (useAnimationCurve)
            tween.setAnimationCurve(animationCurve);

        return tween.setCompletionHandler(callback).getReference();
    }


    /// <summary>
    /// Same steps as PhysicsPositionTo, tweening the rigidbody's rotation toward target.
    /// </summary>
    public GoKitLite.PhysicsTweenReference PhysicsRotationTo (Rigidbody r, Vector3 target, System.Action callback = null, float additionalDelay = 0)
    {
        var tween = GoKitLite.instance.physicsRotationTo(r, duration, target, delay + additionalDelay, easing.function, true);
        if (loopType != GoKitLite.LoopType.None)
            tween.setLoopType(loopType, loopCount);

        if (useAnimationCurve)
            tween.setAnimationCurve(animationCurve);

        return tween.setCompletionHandler(callback).getReference();
    }


    /// <summary>
    /// The field types select the BinaryWriter overloads: floats for duration and delay, an int for
    /// loopCount. The stream constructor must read them back with ReadSingle and ReadInt32, in this
    /// same order.
    /// </summary>
    public void Serialize (BinaryWriter writer)
    {
        easing.Serialize(writer);
        writer.Write(duration);
        writer.Write(delay);
        writer.Write((byte)loopType);
        writer.Write(loopCount);
    }
}
