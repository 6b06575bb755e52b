/// <summary>
/// Easing curves taking elapsed time t, start b, change c and duration d. Each returns b + c * f(t
/// / d), and returns b + c directly once t reaches d. InQuintic uses f(u) = u⁵ and OutQuintic
/// expands 1 − (1 − u)⁵. OutElasticMenu's polynomial 11u⁵ − 22u⁴ + 11u³ + u overshoots before
/// ending at 1.
/// </summary>
public static class EaseTools
{
    public static float Linear(float t, float b, float c, float d)
    {
        if (t >= d)
            return c + b;

        return b + c * t / d;
    }

    public static float InQuintic(float t, float b, float c, float d)
    {
        if (t >= d)
            return c + b;

        var x = (t /= d) * t;
        var y = x * t;
        return b + c * (y * x);
    }

    public static float OutQuintic(float t, float b, float c, float d)
    {
        if (t >= d)
            return c + b;

        var x = (t /= d) * t;
        var y = x * t;
        return b + c * (y * x + -5 * x * x + 10 * y + -10 * x + 5 * t);
    }

    public static float OutElasticMenu(float t, float b, float c, float d)
    {
        if (t >= d)
            return c + b;

        var x = (t /= d) * t;
        var y = x * t;

        return b + c * (11 * y * x + -22 * x * x + 11 * y + t);
    }
}
