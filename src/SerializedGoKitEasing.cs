/*
 * Holds an easing choice as two enums, reads and writes it as two bytes, and maps it to the
 * matching GoKitLiteEasing method. The constructor and Serialize use the same order, function byte
 * first and type byte second, so anything Serialize writes reads back through the BinaryReader
 * constructor. The function property is worked out again on each get, so changing either enum
 * changes the curve it returns next time.
 */
using UnityEngine;
using System;
using System.IO;

[System.Serializable]
public class SerializedGoKitEasing
{
    public EasingFunction easingFunction;
    public EasingType easingType;


    /// <summary>
    /// Takes exactly two bytes from the reader's current position. The casts do no range check, so
    /// any byte is accepted and is left to the default branches of the function property.
    /// </summary>
    public SerializedGoKitEasing (BinaryReader reader)
    {
        easingFunction = (EasingFunction)reader.ReadByte();
        easingType = (EasingType)reader.ReadByte();
    }


    /// <summary>
    /// Returns a (t, d) curve. Linear and Punch ignore easingType. In every nested switch, any
    /// easingType other than EaseIn or EaseOut gets the in-out curve.
    /// </summary>
    public Func<float, float, float> function
    {
        get
        {
            switch (easingFunction)
            {
                case EasingFunction.Linear:
                    return GoKitLiteEasing.Linear.EaseNone;
                case EasingFunction.Punch:
                    return GoKitLiteEasing.Linear.Punch;
                case EasingFunction.Quadratic:
                    switch (easingType)
                    {
                        case EasingType.EaseIn:
                            return GoKitLiteEasing.Quadratic.EaseIn;
                        case EasingType.EaseOut:
                            return GoKitLiteEasing.Quadratic.EaseOut;
                        default:
                            return GoKitLiteEasing.Quadratic.EaseInOut;
                    }
                case EasingFunction.Back:
                    switch (easingType)
                    {
                        case EasingType.EaseIn:
                            return GoKitLiteEasing.Back.EaseIn;
                        case EasingType.EaseOut:
                            return GoKitLiteEasing.Back.EaseOut;
                        default:
                            return GoKitLiteEasing.Back.EaseInOut;
                    }
                case EasingFunction.Bounce:
                    switch (easingType)
                    {
                        case EasingType.EaseIn:
                            return GoKitLiteEasing.Bounce.EaseIn;
                        case EasingType.EaseOut:
                            return GoKitLiteEasing.Bounce.EaseOut;
                        default:
                            return GoKitLiteEasing.Bounce.EaseInOut;
                    }
                case EasingFunction.Circular:
                    switch (easingType)
                    {
                        case EasingType.EaseIn:
                            return GoKitLiteEasing.Circular.EaseIn;
                        case EasingType.EaseOut:
                            return GoKitLiteEasing.Circular.EaseOut;
                        default:
                            return GoKitLiteEasing.Circular.EaseInOut;
                    }
                case EasingFunction.Cubic:
                    switch (easingType)
                    {
                        case EasingType.EaseIn:
                            return GoKitLiteEasing.Cubic.EaseIn;
                        case EasingType.EaseOut:
                            return GoKitLiteEasing.Cubic.EaseOut;
                        default:
                            return GoKitLiteEasing.Cubic.EaseInOut;
                    }
                case EasingFunction.Elastic:
                    switch (easingType)
                    {
                        case EasingType.EaseIn:
                            return GoKitLiteEasing.Elastic.EaseIn;
                        case EasingType.EaseOut:
                            return GoKitLiteEasing.Elastic.EaseOut;
                        default:
                            return GoKitLiteEasing.Elastic.EaseInOut;
                    }
                case EasingFunction.Exponential:
                    switch (easingType)
                    {
                        case EasingType.EaseIn:
                            return GoKitLiteEasing.Exponential.EaseIn;
                        case EasingType.EaseOut:
                            return GoKitLiteEasing.Exponential.EaseOut;
                        default:
                            return GoKitLiteEasing.Exponential.EaseInOut;
                    }
                case EasingFunction.Quartic:
                    switch (easingType)
                    {
                        case EasingType.EaseIn:
                            return GoKitLiteEasing.Quartic.EaseIn;
                        case EasingType.EaseOut:
                            return GoKitLiteEasing.Quartic.EaseOut;
                        default:
                            return GoKitLiteEasing.Quartic.EaseInOut;
                    }
                case EasingFunction.Quintic:
                    switch (easingType)
                    {
                        case EasingType.EaseIn:
                            return GoKitLiteEasing.Quintic.EaseIn;
                        case EasingType.EaseOut:
                            return GoKitLiteEasing.Quintic.EaseOut;
                        default:
                            return GoKitLiteEasing.Quintic.EaseInOut;
                    }
                // Sinusoidal has no case of its own and is reached through default, as is any
                // out-of-range function byte; a stored 200, for example, gives a sinusoidal curve.
                default:
                    switch (easingType)
                    {
                        case EasingType.EaseIn:
                            return GoKitLiteEasing.Sinusoidal.EaseIn;
                        case EasingType.EaseOut:
                            return GoKitLiteEasing.Sinusoidal.EaseOut;
                        default:
                            return GoKitLiteEasing.Sinusoidal.EaseInOut;
                    }
            }
        }
    }


    /// <summary>
    /// Writes the function first and then the type, matching the order the constructor reads them.
    /// </summary>
    public void Serialize (BinaryWriter writer)
    {
        writer.Write((byte)easingFunction);
        writer.Write((byte)easingType);
    }
}
