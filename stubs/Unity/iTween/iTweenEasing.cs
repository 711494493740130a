// Stand-in for the easing curves of the iTween plugin (headless stand-in): maps the share of a
// tween's time gone (0..1) to the share of the way covered, for each iTween.EaseType.
using System;

internal static class iTweenEasing
{
    private const float Back = 1.70158f;

    internal static float Evaluate(iTween.EaseType ease, float t)
    {
        switch (ease)
        {
            case iTween.EaseType.linear: return t;
            case iTween.EaseType.easeInQuad: return t * t;
            case iTween.EaseType.easeOutQuad: return 1f - (1f - t) * (1f - t);
            case iTween.EaseType.easeInOutQuad: return InOut(t, x => x * x);
            case iTween.EaseType.easeInCubic: return t * t * t;
            case iTween.EaseType.easeOutCubic: return Out(t, x => x * x * x);
            case iTween.EaseType.easeInOutCubic: return InOut(t, x => x * x * x);
            case iTween.EaseType.easeInQuart: return t * t * t * t;
            case iTween.EaseType.easeOutQuart: return Out(t, x => x * x * x * x);
            case iTween.EaseType.easeInOutQuart: return InOut(t, x => x * x * x * x);
            case iTween.EaseType.easeInQuint: return t * t * t * t * t;
            case iTween.EaseType.easeOutQuint: return Out(t, x => x * x * x * x * x);
            case iTween.EaseType.easeInOutQuint: return InOut(t, x => x * x * x * x * x);
            case iTween.EaseType.easeInSine: return SineIn(t);
            case iTween.EaseType.easeOutSine: return Out(t, SineIn);
            case iTween.EaseType.easeInOutSine: return InOut(t, SineIn);
            case iTween.EaseType.easeInExpo: return ExpoIn(t);
            case iTween.EaseType.easeOutExpo: return Out(t, ExpoIn);
            case iTween.EaseType.easeInOutExpo: return InOut(t, ExpoIn);
            case iTween.EaseType.easeInCirc: return CircIn(t);
            case iTween.EaseType.easeOutCirc: return Out(t, CircIn);
            case iTween.EaseType.easeInOutCirc: return InOut(t, CircIn);
            case iTween.EaseType.easeInBounce: return 1f - BounceOut(1f - t);
            case iTween.EaseType.easeOutBounce: return BounceOut(t);
            case iTween.EaseType.easeInOutBounce: return InOut(t, x => 1f - BounceOut(1f - x));
            case iTween.EaseType.easeInBack: return BackIn(t);
            case iTween.EaseType.easeOutBack: return Out(t, BackIn);
            case iTween.EaseType.easeInOutBack: return InOut(t, BackIn);
            case iTween.EaseType.easeInElastic: return ElasticIn(t);
            case iTween.EaseType.easeOutElastic: return Out(t, ElasticIn);
            case iTween.EaseType.easeInOutElastic: return InOut(t, ElasticIn);
            case iTween.EaseType.spring: return Spring(t);
            default: return t;
        }
    }

    private static float Out(float t, Func<float, float> easeIn) { return 1f - easeIn(1f - t); }

    private static float InOut(float t, Func<float, float> easeIn)
    {
        return t < 0.5f ? easeIn(2f * t) / 2f : 1f - easeIn(2f - 2f * t) / 2f;
    }

    private static float SineIn(float t) { return 1f - (float)Math.Cos(t * Math.PI / 2); }

    private static float ExpoIn(float t) { return t <= 0f ? 0f : (float)Math.Pow(2, 10 * (t - 1)); }

    private static float CircIn(float t) { return 1f - (float)Math.Sqrt(Math.Max(0f, 1f - t * t)); }

    private static float BackIn(float t) { return t * t * ((Back + 1f) * t - Back); }

    private static float ElasticIn(float t)
    {
        if (t <= 0f || t >= 1f)
            return t <= 0f ? 0f : 1f;
        return -(float)(Math.Pow(2, 10 * (t - 1)) * Math.Sin((t - 1.075) * 2 * Math.PI / 0.3));
    }

    private static float BounceOut(float t)
    {
        const float n = 7.5625f;
        const float d = 2.75f;
        if (t < 1f / d)
            return n * t * t;
        if (t < 2f / d)
        {
            t -= 1.5f / d;
            return n * t * t + 0.75f;
        }
        if (t < 2.5f / d)
        {
            t -= 2.25f / d;
            return n * t * t + 0.9375f;
        }
        t -= 2.625f / d;
        return n * t * t + 0.984375f;
    }

    /// <summary>Overshoots and settles, reaching 1 at the end.</summary>
    private static float Spring(float t)
    {
        var s = (float)((Math.Sin(t * Math.PI * (0.2 + 2.5 * t * t * t)) * Math.Pow(1 - t, 2.2) + t) * (1 + 1.2 * (1 - t)));
        return t >= 1f ? 1f : s;
    }
}
