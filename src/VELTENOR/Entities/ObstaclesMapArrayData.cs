/*
 * Obstacle grid data bundling ObstacleCell entries, an int count per cell and ObstaclesMapSystem
 * constants.
 */
using Unity.Collections;
using Unity.Collections.LowLevel.Unsafe;
using Unity.Jobs;
using UnityEngine;

namespace VELTENOR.Entities
{
    public struct ObstaclesMapArrayData
    {
        public NativeArray<ObstacleCell> obstacleMap;
        public NativeArray<int> obstacleCountPerCell;
        public ObstaclesMapSystem.Constants constants;
    }
}
