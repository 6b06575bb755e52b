/*
 * Detects the rise of an Animator float parameter from below zero to above zero. Each Check reads
 * the current value, compares it with the value stored by the previous Check and stores the new
 * one.
 */
using UnityEngine;

public struct CurveEvent
{
    readonly Animator animator;
    readonly int curveHash;
    float value;

    public CurveEvent(Animator animator, string curveName)
    {
        this.animator = animator;
        curveHash = Animator.StringToHash(curveName);
        // The empty value is positive, so the first Check after construction or Reset never fires.
        // Because Check mutates this struct, it must be called on a field, not a copy.
        this.value = CurveTools.curveEmptyValue;
    }

    public void Reset()
    {
        value = CurveTools.curveEmptyValue;
    }

    public bool Check()
    {
        var currentValue = animator.GetFloat(curveHash);
        var result = CurveTools.CheckCurveEvent(currentValue, value);
        value = currentValue;

        return result;
    }
}
