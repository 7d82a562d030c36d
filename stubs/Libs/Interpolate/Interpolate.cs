// Stands in for the Interpolate easing helper: easing functions of (start, distance, elapsed time, duration).
using System;

public static class Interpolate
{
    public enum EaseType
    {
        EaseInSine
    }

    public delegate float Function(float start, float distance, float elapsedTime, float duration);

    public static Function Ease(EaseType type)
    {
        switch (type)
        {
            case EaseType.EaseInSine:
                return EaseInSine;
            default:
                throw new ArgumentOutOfRangeException("type");
        }
    }

    // Elapsed time past the duration counts as the end.
    static float EaseInSine(float start, float distance, float elapsedTime, float duration)
    {
        if (elapsedTime > duration) elapsedTime = duration;
        return start + distance * (1f - (float)Math.Cos(elapsedTime / duration * (Math.PI / 2)));
    }
}
