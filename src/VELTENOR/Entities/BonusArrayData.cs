/*
 * Bonus data as parallel arrays: positions and radiuses in native memory, controllers in a managed
 * array, with count held apart from their lengths.
 */
using Unity.Collections;
using Unity.Collections.LowLevel.Unsafe;
using Unity.Jobs;
using UnityEngine;

namespace VELTENOR.Entities
{
    public struct BonusArrayData
    {
        public int count;
        public NativeArray<Vector2> positions;
        public NativeArray<float> radiuses;
        public BaseBonusController[] bonuses;
    }
}
