/*
 * Easing curves that turn an elapsed time t and a duration d into a progress value, grouped by
 * curve family with in, out and in-out variants. Every method is a static function of (t, d)
 * alone, so it fits a Func<float, float, float>, which is how SerializedGoKitEasing picks one from
 * the two enums declared here. For t from 0 to d most curves run from 0 to 1. Back and Elastic
 * pass outside that range, and Punch returns to 0 at the end.
 */
using UnityEngine;

/// <summary>
/// SerializedGoKitEasing stores these values as single bytes, so existing entries must keep their
/// numbers.
/// </summary>
public enum EasingFunction
{
    Linear = 0,
    Punch = 1,
    Quadratic = 2,
    Back = 3,
    Bounce = 4,
    Circular = 5,
    Cubic = 6,
    Elastic = 7,
    Exponential = 8,
    Quartic = 9,
    Quintic = 10,
    Sinusoidal = 11
}

/// <summary>
/// Also stored as a byte, with the default numbering EaseIn 0, EaseOut 1, EaseInOut 2. Reordering
/// the entries changes how saved data reads back.
/// </summary>
public enum EasingType
{
    EaseIn,
    EaseOut,
    EaseInOut
}

public static class GoKitLiteEasing
{
    public static class Linear
    {
        public static float EaseNone (float t, float d)
        {
            // Plain fraction of the duration: t 1.5 with d 3 gives 0.5.
            return t / d;
        }

        public static float Punch(float t, float d)
        {
            // The start is checked before dividing so it returns exactly 0. The end also returns
            // 0, so the value swings and decays back to where it began.
            if (t == 0)
                return 0f;
            if ((t = t / d) == 1)
                return 0f;

            // Decays by a factor of 2^-10 across the whole duration while oscillating with a
            // period of 0.3 in normalised time.
            return 1f * Mathf.Pow(2, -10f * t) * Mathf.Sin(t * (2 * Mathf.PI) / 0.3f);
        }
    }

    public static class Quadratic
    {
        public static float EaseIn(float t, float d)
        {
            return (t /= d) * t;
        }
        public static float EaseOut(float t, float d)
        {
            // Inverted parabola: t 1 with d 2 gives -1 × 0.5 × (0.5 - 2) = 0.75.
            return -1f * (t /= d) * (t - 2);
        }
        public static float EaseInOut(float t, float d)
        {
            // Rescales t to run 0..2 over the duration. The first half is an ease-in up to 0.5 and
            // the second an ease-out from 0.5 to 1; for example, t 0.5 with d 2 gives 0.5 × 0.25 =
            // 0.125.
            if ((t /= d / 2f) < 1)
                return 0.5f * t * t;
            return -0.5f * ((--t) * (t - 2) - 1);
        }
    }

    public static class Back
    {
        public static float EaseIn(float t, float d)
        {
            // The negative term pulls the start below 0. At t/d 0.5 the result is 0.25 × (2.70158
            // × 0.5 - 1.70158) ≈ -0.088, and at t = d it reaches 1.
            return (t /= d) * t * ((1.70158f + 1f) * t - 1.70158f);
        }
        public static float EaseOut(float t, float d)
        {
            // Shifts t to t/d - 1, which runs from -1 to 0, so the curve overshoots above 1 near
            // the end and lands on 1 at t = d.
            return ((t = t / d - 1f) * t * ((1.70158f + 1f) * t + 1.70158f) + 1f);
        }
        public static float EaseInOut(float t, float d)
        {
            float s = 1.70158f;
            if ((t /= d / 2f) < 1f)
            {
                return 0.5f * (t * t * (((s *= (1.525f)) + 1f) * t - s));
            }
            return 0.5f * ((t -= 2f) * t * (((s *= (1.525f)) + 1f) * t + s) + 2f);
        }
    }

    public static class Bounce
    {
        public static float EaseOut (float t, float d)
        {
            // Four parabolic arcs split at 1/2.75, 2/2.75 and 2.5/2.75 of the duration. Because
            // 7.5625 is 2.75 squared, the first arc reaches exactly 1 at its boundary, and the
            // later arcs dip to 0.75, 0.9375 and 0.984375 before returning to 1.
            if ((t /= d) < (1 / 2.75f))
            {
                return 7.5625f * t * t;
            }
            if (t < (2 / 2.75f))
            {
                return 7.5625f * (t -= (1.5f / 2.75f)) * t + 0.75f;
            }

            if (t < (2.5f / 2.75f))
            {
                return 7.5625f * (t -= (2.25f / 2.75f)) * t + 0.9375f;
            }

            return 7.5625f * (t -= (2.625f / 2.75f)) * t + 0.984375f;

        }

        public static float EaseIn (float t, float d)
        {
            // Mirrors ease-out in both time and value: t 0 evaluates EaseOut at d, giving 1 - 1 =
            // 0.
            return 1f - EaseOut(d - t, d);
        }

        public static float EaseInOut (float t, float d)
        {
            // Each half fits a full bounce into half the duration by doubling t and halving the
            // output; the second half is lifted by 0.5.
            if (t < d / 2f)
            {
                return EaseIn(t * 2f, d) * 0.5f;
            }
            return EaseOut(t * 2f - d, d) * 0.5f + 0.5f;
        }
    }


    public static class Circular
    {
        public static float EaseIn(float t, float d)
        {
            // A t outside 0..d makes the square-root argument negative, and Mathf.Sqrt then
            // returns NaN.
            return -1f * (Mathf.Sqrt(1f - (t /= d) * t) - 1f);
        }
        public static float EaseOut(float t, float d)
        {
            return 1f * Mathf.Sqrt(1f - (t = t / d - 1f) * t);
        }
        public static float EaseInOut(float t, float d)
        {
            if ((t /= d / 2f) < 1f)
                return -0.5f * (Mathf.Sqrt(1f - t * t) - 1f);
            return 0.5f * (Mathf.Sqrt(1f - (t -= 2f) * t) + 1f);
        }
    }

    public static class Cubic
    {
        public static float EaseIn(float t, float d)
        {
            return (t /= d) * t * t;
        }
        public static float EaseOut(float t, float d)
        {
            // t/d - 1 runs from -1 to 0, so cubing it and adding 1 gives an ease-out; t/d 0.5
            // gives 1 - 0.125 = 0.875.
            return ((t = t / d - 1f) * t * t + 1f);
        }
        public static float EaseInOut(float t, float d)
        {
            if ((t /= d / 2f) < 1)
                return 0.5f * t * t * t;
            return 0.5f * ((t -= 2) * t * t + 2);
        }
    }

    public class Elastic
    {
        public static float EaseIn(float t, float d)
        {
            // Both endpoints are returned exactly, because the oscillating formula only lands near
            // 0 and 1 there.
            if (t == 0)
                return 0f;
            if ((t = t / d) == 1)
                return 1f;

            // Period p and phase a are in time units scaled by d. (t * d - a) turns the normalised
            // t back into time, so the number of oscillations stays the same for any duration.
            float p = d * .3f;
            float a = p / 4;
            return -(1f * Mathf.Pow(2f, 10 * (t -= 1)) * Mathf.Sin((t * d - a) * (2 * Mathf.PI) / p));
        }

        public static float EaseOut(float t, float d)
        {
            if (t == 0)
                return 0f;
            if ((t = t / d) == 1)
                return 1f;

            float p = d * .3f;
            float a = p / 4;
            return 1f * Mathf.Pow(2f, -10 * t) * Mathf.Sin((t * d - a) * (2 * Mathf.PI) / p) + 1f;

        }
        public static float EaseInOut(float t, float d)
        {
            if (t == 0)
                return 0f;
            // Here t is rescaled to 0..2, so the end test compares with 2, and the period widens
            // to 0.45 of d.
            if ((t = t / (d / 2)) == 2)
                return 1f;

            float p = d * (.45f);
            float a = p / 4f;
            if (t < 1f)
            {
                return -.5f * (Mathf.Pow(2f, 10 * (t -= 1)) * Mathf.Sin((t * d - a) * Mathf.PI * 2 / p));
            }
            return Mathf.Pow(2, -10 * (t -= 1)) * Mathf.Sin((t * d - a) * (2 * Mathf.PI) / p) * .5f + 1f;
        }
    }

    public static class Exponential
    {
        public static float EaseIn(float t, float d)
        {
            // Without the check, t 0 would give 2^-10 ≈ 0.00098 instead of 0.
            return (t == 0f) ? 0f : Mathf.Pow(2f, 10f * (t / d - 1f));
        }
        public static float EaseOut(float t, float d)
        {
            // The end is pinned to 1, since the formula alone gives 1 - 2^-10 at t = d.
            return (t == d) ? 1f : -Mathf.Pow(2f, -10f * t / d) + 1f;
        }
        public static float EaseInOut(float t, float d)
        {
            if (t == 0f)
                return 0f;
            if (t == d)
                return 1f;
            if ((t /= d / 2f) < 1f)
                return 0.5f * Mathf.Pow(2f, 10f * (t - 1f));
            return 0.5f * (-Mathf.Pow(2f, -10f * (t -= 1f)) + 2f);
        }
    }

    public static class Quartic
    {
        public static float EaseIn (float t, float d)
        {
            return (t /= d) * t * t * t;
        }

        public static float EaseOut (float t, float d)
        {
            // Negated quartic of t/d - 1: t/d 0.5 gives -(0.0625 - 1) = 0.9375.
            return -1f * ((t = t / d - 1f) * t * t * t - 1f);
        }

        public static float EaseInOut (float t, float d)
        {
            if ((t /= d / 2f) < 1f)
            {
                return 0.5f * t * t * t * t;
            }
            return -0.5f * ((t -= 2f) * t * t * t - 2f);
        }
    }

    public static class Quintic
    {
        public static float EaseIn(float t, float d)
        {
            return (t /= d) * t * t * t * t;
        }
        public static float EaseOut(float t, float d)
        {
            // t/d 0.5 gives (-0.5)^5 + 1 = 0.96875.
            return ((t = t / d - 1f) * t * t * t * t + 1f);
        }
        public static float EaseInOut(float t, float d)
        {
            if ((t /= d / 2f) < 1f)
                return 0.5f * t * t * t * t * t;
            return 0.5f * ((t -= 2f) * t * t * t * t + 2f);
        }
    }

    public static class Sinusoidal
    {
        public static float EaseIn(float t, float d)
        {
            // Quarter cosine wave: t/d 0.5 gives 1 - cos(π/4) ≈ 0.293.
            return -1f * Mathf.Cos(t / d * (Mathf.PI / 2f)) + 1f;
        }
        public static float EaseOut(float t, float d)
        {
            return Mathf.Sin(t / d * (Mathf.PI / 2f));
        }
        public static float EaseInOut(float t, float d)
        {
            // Half cosine wave across the whole duration, reaching 0.5 at t = d/2.
            return -0.5f * (Mathf.Cos(Mathf.PI * t / d) - 1f);
        }
    }
}
