/*
 * One bonus's position, radius and controller, matching the BonusArrayData fields.
 */
using UnityEngine;

namespace VELTENOR.Entities
{
    public struct BonusEntityData
    {
        public Vector2 position;
        public float radius;
        public BaseBonusController bonus;
    }
}
