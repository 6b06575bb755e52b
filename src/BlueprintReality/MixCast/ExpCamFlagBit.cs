/*
 * Distinct power-of-two flags that combine bitwise; FirstPerson with SeparateOpaque gives 5.
 */
using UnityEngine;

namespace BlueprintReality.MixCast
{
    public enum ExpCamFlagBit
    {
        FirstPerson = 1 << 0,
        Translucent = 1 << 1,
        SeparateOpaque = 1 << 2
    }
}
