/*
 * Damage receivers that zombies can target, adding heading, speed and priority arrays on top of
 * the receiver arrays.
 */
using Unity.Collections;
using UnityEngine;

namespace VELTENOR.Entities
{
    public interface IZombiesTargetsArrayData : IDamageReceiverArrayData
    {
        NativeArray<Vector2> Headings { get; }
        NativeArray<float> Speeds { get; }
        NativeArray<ZombieTargetPriority> Priorities { get; }
    }
}
