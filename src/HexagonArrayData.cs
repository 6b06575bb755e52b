/*
 * Stores data for every cell of a width by height hexagon grid in flat arrays: unmanaged
 * NativeArrays for flags, renderer indexes, positions and heights, plus managed arrays holding one
 * obstacle entity and one projectile obstacle entity per cell. Every accessor maps cell (q, r) to
 * the flat index q * width + r. Init must run before any accessor, and Dispose frees the native
 * arrays. Obstacle entities are registered with and removed from the systems in SystemsManager,
 * and damage is sent through Tools.MakeDamage at a cell's position.
 */
using VELTENOR.Entities;
using Unity.Collections;
using UnityEngine;

/// <summary>
/// The fields live in the value itself, so Init must be called on the stored instance; called on a
/// copy, the stored instance keeps its width, height and arrays unset.
/// </summary>
public struct HexagonArrayData {
    #region PUBLIC FIELDS

    public NativeArray<Bool> uses;
    public NativeArray<Bool> enables;
    public NativeArray<int> rendererIndexes;

    public NativeArray<Vector2> positions;
    public NativeArray<float> heights;

    private Entity[] obstacleEntities;
    private Entity[] projectileObstacleEntities;

    private int width;
    private int height;

    #endregion

    #region PUBLIC METHODS

    public void Init(int width, int height) {
        this.width = width;
        this.height = height;
        // Example: width 10 and height 8 give 80 cells, and cell (3, 4) maps to 3 * 10 + 4 = 34;
        // the index stays in range for q below height and r below width.
        int length = width * height;
        // UninitializedMemory leaves the contents undefined, so each cell must be written before
        // it is read.
        uses = new NativeArray<Bool>(length, Unity.Collections.Allocator.Persistent, NativeArrayOptions.UninitializedMemory);
        enables = new NativeArray<Bool>(length, Unity.Collections.Allocator.Persistent, NativeArrayOptions.UninitializedMemory);
        rendererIndexes = new NativeArray<int>(length, Unity.Collections.Allocator.Persistent, NativeArrayOptions.UninitializedMemory);

        positions = new NativeArray<Vector2>(length, Unity.Collections.Allocator.Persistent, NativeArrayOptions.UninitializedMemory);
        heights = new NativeArray<float>(length, Unity.Collections.Allocator.Persistent, NativeArrayOptions.UninitializedMemory);

        obstacleEntities = new Entity[length];
        // One entity object per cell is made here and handed to every later create and remove call
        // for that cell.
        for (int i = 0; i < length; ++i) {
            obstacleEntities[i] = new Entity();
        }

        projectileObstacleEntities = new VELTENOR.Entities.Entity[length];
        for (int i = 0; i < length; ++i) {
            projectileObstacleEntities[i] = new VELTENOR.Entities.Entity();
        }
    }

    /// <summary>
    /// Frees only the native arrays, which the Persistent allocator requires; the entity arrays are
    /// managed.
    /// </summary>
    public void Dispose() {
        uses.Dispose();
        enables.Dispose();
        rendererIndexes.Dispose();
        positions.Dispose();
        heights.Dispose();
    }

    /// <summary>
    /// Reports only whether uses has been allocated.
    /// </summary>
    public bool IsCreated => uses.IsCreated;

    public Bool GetUsed(int q, int r) => uses[q * width + r];

    public void SetUsed(int q, int r, Bool value) => uses[q * width + r] = value;

    public Bool GetEnabled(int q, int r) => enables[q * width + r];

    public void SetEnabled(int q, int r, Bool value) => enables[q * width + r] = value;

    public int GetRendererIndex(int q, int r) => rendererIndexes[q * width + r];

    public void SetRendererIndex(int q, int r, int value) => rendererIndexes[q * width + r] = value;

    public Vector2 GetPosition(int q, int r) => positions[q * width + r];

    public void SetPosition(int q, int r, Vector2 value) => positions[q * width + r] = value;

    public float GetHeight(int q, int r) => heights[q * width + r];

    public void SetHeight(int q, int r, float value) => heights[q * width + r] = value;

    /// <summary>
    /// A cell counts as having an obstacle while its entity's Id is non-negative.
    /// </summary>
    public bool HasObstacle(int q, int r) => obstacleEntities[q * width + r].Id >= 0;

    public void CreateObstacle(int q, int r, float radius) {
        int i = q * width + r;
        SystemsManager.Instance.ObstaclesSystem.CreateEntity(obstacleEntities[i],
            new ObstacleEntityData {
                position = positions[i],
                radius = radius
            });
    }

    public void RemoveObstacle(int q, int r) {
        SystemsManager.Instance.ObstaclesSystem.DestroyEntity(obstacleEntities[q * width + r]);
    }

    public bool HasProjectileObstacle(int q, int r) => projectileObstacleEntities[q * width + r].Id >= 0;

    public void CreateProjectileObstacle(int q, int r, float radius, ICreature unit) {
        int i = q * width + r;
        // The hash is set to the cell's flat index.
        SystemsManager.Instance.StaticUnitsSystem.CreateEntity(projectileObstacleEntities[i],
            new StaticUnitEntityData {
                position = positions[i],
                radius = radius,
                damageData = Tools.defaultDamageData,
                collisionLayer = CollisionLayer.ArenaUnits,
                hash = i,
                unit = unit
            });
    }

    public void RemoveProjectileObstacle(int q, int r) {
        SystemsManager.Instance.StaticUnitsSystem.DestroyEntity(projectileObstacleEntities[q * width + r]);
    }

    public void AddDamage(int q, int r, float radius, float damage) {
        Tools.MakeDamage(CollisionLayer.StaticObstacles, CollisionLayer.Zombies,
            positions[q * width + r], radius, damage);
    }

    #endregion
}
