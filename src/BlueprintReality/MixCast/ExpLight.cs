/*
 * Light description laid out for native interop: sequential and packed to one byte, the int-backed
 * type comes first, then three Vector3s and two floats, 4 + 36 + 8 = 48 bytes, in declaration
 * order.
 */
using System.Runtime.InteropServices;
using UnityEngine;
using BlueprintReality.MixCast;

namespace BlueprintReality.MixCast
{
    public enum ExpLightType
    {
        None,
        Point,
        Directional,
        Spot
    }

    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi, Pack = 1)]
    public struct ExpLight
    {
        public ExpLightType type;
        public Vector3 color;
        public Vector3 pos;
        public Vector3 forward;
        public float range;
        public float angle;
    }
}
