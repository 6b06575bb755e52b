/// <summary>
/// Fires only on a strict crossing: the last value is below zero and the current value is above
/// zero.
/// </summary>
public static class CurveTools
{
    public const float curveEmptyValue = 1;

    public static bool CheckCurveEvent(float currentValue, float lastValue)
    {
        return currentValue > 0 && lastValue < 0;
    }
}
