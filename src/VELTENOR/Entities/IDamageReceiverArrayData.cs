/*
 * Read access to damage receivers as parallel NativeArrays of positions, radiuses, layers, hashes
 * and DamageData, with Count given separately from their lengths.
 */
using Unity.Collections;
using UnityEngine;

namespace VELTENOR.Entities
{
    public interface IDamageReceiverArrayData
    {
        int Count { get; }
        NativeArray<Vector2> Positions { get; }
        NativeArray<float> Radiuses { get; }
        NativeArray<CollisionLayer> CollisionsLayers { get; }
        NativeArray<int> Hashes { get; }
        NativeArray<DamageData> DamageDatas { get; }
    }
}
