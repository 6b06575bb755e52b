/*
 * Zombie target kinds with explicit values; Heroes is 0, the default.
 */
using Unity.Collections;
using UnityEngine;

namespace VELTENOR.Entities
{
    public enum ZombieTargetType
    {
        Heroes = 0,
        Bunker = 1
    }
}
