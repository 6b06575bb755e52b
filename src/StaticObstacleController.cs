/*
 * Indestructible static obstacle that plays hit feedback when struck. On Awake it registers each
 * circle from its DamageObstaclesComponent as a static unit entity on the StaticObstacles layer,
 * tagged with this object's instance ID and carrying this controller as its unit. TakeDamage only
 * plays a hit sound for the obstacle's material and spawns a hit effect. Health stays 0, IsAlive
 * is always true, and Kill does nothing.
 */
using VELTENOR.Entities;
using UnityEngine;


public class StaticObstacleController : MonoBehaviour, ICreature
{
    #region Variables

    protected DamageObstaclesComponent damageObstacles;

    protected SimplePool<Entity> damageObstaclesEntitiesPool = new SimplePool<Entity>(20);

    protected AudioSource audioSource;

    #endregion Variables

    #region Functions

    private void Awake()
    {
        // Both lookups search children, and both components are used without null checks.
        audioSource = GetComponentInChildren<AudioSource>();
        damageObstacles = GetComponentInChildren<DamageObstaclesComponent>();

        foreach (var obstacle in damageObstacles.Obstacles)
        {
            // The entity objects come from the pool rather than being newly created per circle.
            SystemsManager.Instance.StaticUnitsSystem.CreateEntity(damageObstaclesEntitiesPool.GetNewObject(), new StaticUnitEntityData
            {
                position = obstacle.Position,
                radius = obstacle.Radius,
                collisionLayer = CollisionLayer.StaticObstacles,
                hash = gameObject.GetInstanceID(),
                damageData = Tools.defaultDamageData,
                unit = this
            });
        }
    }

    #endregion Functions



    #region ICreature

    public float Health => 0.0f;

    public bool IsAlive => true;

    public void TakeDamage(ref DamageData damageData)
    {
        // Hit feedback runs only when the projectile type has a config. Otherwise nothing happens.
        ProjectileConfig config = SceneSingletonBehaviour<ProjectilesManager>.Instance.GetProjectileConfig(damageData.projectileType);

        if (config != null)
        {
            audioSource.PlayOneShot(config.GetHitAudioClip(damageObstacles.MaterialSound));

            GameObject effectGO = SceneSingletonBehaviour<EffectsManager>.Instance.InstantiateEffect(config.HitEffect);
            // The effect is placed at the hit's 2D position, raised to the damage height.
            effectGO.transform.position = MathTools.XAY(damageData.position, damageData.height);
        }
    }

    public void Kill()
    {
    }

    #endregion ICreature
}
