/*
 * A scene singleton that owns every entity system: it allocates them at startup, releases them on
 * destroy and drives them every frame. Init first gives serialized constants to the systems that
 * need them, then calls OnCreateManager with the serialized capacities. Update completes the
 * previous frame's work, then chains each system's OnUpdate through a single JobHandle. As a
 * result, each system's jobs run after those of every system scheduled before it, and the sequence
 * of calls defines the frame. Other code reaches the systems through the accessors on Instance and
 * can chain on Dependency.
 */
using Unity.Jobs; 
using UnityEngine;

namespace VELTENOR.Entities
{
    /// <summary>
    /// Singleton.
    /// </summary>
    public class SystemsManager : SceneSingletonBehaviour<SystemsManager>
    {
        /// <summary>
        /// Initial sizes passed to OnCreateManager. One value is shared by every system in its
        /// group; for example, all five hero-related systems receive heroesSystemCapacitys.
        /// </summary>
        [Header("Capacitys properties")]
        [SerializeField] private int obstaclesSystemCapacitys = 1024;
        [SerializeField] private int targetAreasSystemCapacitys = 1024;
        [SerializeField] private int staticUnitsSystemCapacitys = 1024;
        [SerializeField] private int bonusesSystemCapacitys = 1024;
        [SerializeField] private int heroesSystemCapacitys = 1024;
        [SerializeField] private int zombiesSystemCapacitys = 1024; 
        [SerializeField] private int rhinosSystemCapacitys = 1024; 
        [SerializeField] private int damagesSystemCapacitys = 1024; 
        /// <summary>
        /// By default there is room for a single bunker.
        /// </summary>
        [SerializeField] private int bunkerSystemCapacitys = 1; 

        /// <summary>
        /// Constants passed to the systems' Init methods before any storage is allocated.
        /// </summary>
        [Header("Systems initialization")]
        [SerializeField] private SwarmSystem.Constants zombiesSwarmSettings;
        [SerializeField] private RhinosSwarmSystem.Constants rhinoSwarmSettings;
        [SerializeField] private CalculateDamageDatasSystem.Constants damageSystemConstants;
        [SerializeField] private ObstaclesMapSystem.Constants obstaclesMapSystemConstants;

        #region Private Fields 

        /// <summary>
        /// Tail of this frame's job chain. Every OnUpdate receives it as input, and the handle it
        /// returns becomes the new tail.
        /// </summary>
        private JobHandle dependency;

        private ObstaclesSystem obstaclesSystem = new ObstaclesSystem();
        private ObstaclesMapSystem obstaclesMapSystem = new ObstaclesMapSystem();
        /// <summary>
        /// A second ObstaclesSystem with its own storage, separate from the general obstacles.
        /// </summary>
        private ObstaclesSystem heroObstaclesSystem = new ObstaclesSystem();
        
        private TargetAreasSystem targetAreasSystem = new TargetAreasSystem();
        private StaticUnitsSystem staticUnitsSystem = new StaticUnitsSystem();
        private UpdateStaticUnitsSystem updateStaticUnitsSystem = new UpdateStaticUnitsSystem();
        private HeroesSystem heroesSystem = new HeroesSystem();
        /// <summary>
        /// A separate HeroesSystem instance for dead heroes, with storage distinct from
        /// heroesSystem.
        /// </summary>
        private HeroesSystem deadHeroesSystem = new HeroesSystem();
        private InputSystem inputSystem = new InputSystem();
        private UpdateHeroesSystem updateHeroesSystem = new UpdateHeroesSystem();
        private UpdateHeroesTransformsSystem updateHeroesTransformsSystem = new UpdateHeroesTransformsSystem();
        private ZombiesSystem zombiesSystem = new ZombiesSystem();
        private SwarmSystem swarmSystem = new SwarmSystem();
        private RhinosSystem rhinosSystem = new RhinosSystem();
        private RhinosSwarmSystem rhinosSwarmSystem = new RhinosSwarmSystem();
        private UpdateZombiesTransformsSystem updateZombiesTransformsSystem = new UpdateZombiesTransformsSystem();
        private UpdateZombiesSystem updateZombiesSystem = new UpdateZombiesSystem();
        private BonusesSystem bonusesSystem = new BonusesSystem();
        private DamageSystem damageSystem = new DamageSystem();
        private CalculateDamageDatasSystem calculateDamageDatasSystem = new CalculateDamageDatasSystem();
        private ProjectilesSystem projectilesSystem = new ProjectilesSystem();
        private UpdateDamagesSystem updateDamagesSystem = new UpdateDamagesSystem();
        private ZombiesTargetsSystem zombiesTargetsSystem = new ZombiesTargetsSystem();
        private BunkerSystem bunkerSystem = new BunkerSystem();
        #endregion

        #region Accessors

        public ObstaclesSystem ObstaclesSystem => obstaclesSystem;
        public ObstaclesMapSystem ObstaclesMapSystem => obstaclesMapSystem;
        public ObstaclesSystem HeroObstaclesSystem => heroObstaclesSystem;
        public TargetAreasSystem TargetAreasSystem => targetAreasSystem;
        public StaticUnitsSystem StaticUnitsSystem => staticUnitsSystem;
        public HeroesSystem HeroesSystem => heroesSystem;
        public HeroesSystem DeadHeroesSystem => deadHeroesSystem;
        public ZombiesSystem ZombiesSystem => zombiesSystem;
        public SwarmSystem SwarmSystem => swarmSystem;
        public RhinosSystem RhinosSystem => rhinosSystem;
        public RhinosSwarmSystem RhinosSwarmSystem => rhinosSwarmSystem;
        public BonusesSystem BonusesSystem => bonusesSystem;
        public DamageSystem DamageSystem => damageSystem;
        public ProjectilesSystem ProjectilesSystem => projectilesSystem;
        public ZombiesTargetsSystem ZombiesTargetsSystem => zombiesTargetsSystem;
        public BunkerSystem BunkerSystem => bunkerSystem;
        
        public InputSystem InputSystem => inputSystem;
        /// <summary>
        /// Exposed so other code can complete the current frame's chain or schedule work after it.
        /// </summary>
        public JobHandle Dependency => dependency; 
        #endregion

        #region Private Methods

        protected override void Init()
        {
            this.SwarmSystem.Init(ref zombiesSwarmSettings);
            
            this.RhinosSwarmSystem.Init(ref rhinoSwarmSettings);
            
            calculateDamageDatasSystem.Init(ref damageSystemConstants);
            // Must come before obstaclesMapSystem.OnCreateManager, which sizes its grid from these
            // constants and does not use the capacity passed to it.
            obstaclesMapSystem.Init(ref obstaclesMapSystemConstants);
            
            obstaclesSystem.OnCreateManager(obstaclesSystemCapacitys);
            obstaclesMapSystem.OnCreateManager(obstaclesSystemCapacitys);
            heroObstaclesSystem.OnCreateManager(obstaclesSystemCapacitys);

            targetAreasSystem.OnCreateManager(targetAreasSystemCapacitys);
            staticUnitsSystem.OnCreateManager(staticUnitsSystemCapacitys);
            updateStaticUnitsSystem.OnCreateManager(staticUnitsSystemCapacitys);
            
            heroesSystem.OnCreateManager(heroesSystemCapacitys);
            deadHeroesSystem.OnCreateManager(heroesSystemCapacitys);
            inputSystem.OnCreateManager(heroesSystemCapacitys);
            updateHeroesSystem.OnCreateManager(heroesSystemCapacitys);
            updateHeroesTransformsSystem.OnCreateManager(heroesSystemCapacitys);

            zombiesSystem.OnCreateManager(zombiesSystemCapacitys);
            swarmSystem.OnCreateManager(zombiesSystemCapacitys);
            rhinosSystem.OnCreateManager(rhinosSystemCapacitys);
            rhinosSwarmSystem.OnCreateManager(rhinosSystemCapacitys);
            updateZombiesTransformsSystem.OnCreateManager(zombiesSystemCapacitys);
            updateZombiesSystem.OnCreateManager(zombiesSystemCapacitys);

            bonusesSystem.OnCreateManager(bonusesSystemCapacitys);
            
            damageSystem.OnCreateManager(damagesSystemCapacitys);
            calculateDamageDatasSystem.OnCreateManager(damagesSystemCapacitys);
            projectilesSystem.OnCreateManager(damagesSystemCapacitys);
            updateDamagesSystem.OnCreateManager(damagesSystemCapacitys);
            
            zombiesTargetsSystem.OnCreateManager(0);
            bunkerSystem.OnCreateManager(bunkerSystemCapacitys);
        }
        
        private void OnDestroy()
        {
            // Completes every scheduled job before the native arrays below are disposed, because
            // jobs may still be holding them.
            dependency.Complete();
            
            //Data.
            obstaclesSystem.OnDestroyManager();
            obstaclesMapSystem.OnDestroyManager();
            heroObstaclesSystem.OnDestroyManager();
            
            targetAreasSystem.OnDestroyManager();
            staticUnitsSystem.OnDestroyManager();
            updateStaticUnitsSystem.OnDestroyManager();
            
            //Heroes.
            heroesSystem.OnDestroyManager();
            deadHeroesSystem.OnDestroyManager();
            inputSystem.OnDestroyManager();
            updateHeroesSystem.OnDestroyManager();
            updateHeroesTransformsSystem.OnDestroyManager();
            
            //Zombies and Rhinos
            zombiesSystem.OnDestroyManager();
            swarmSystem.OnDestroyManager();
            rhinosSystem.OnDestroyManager();
            rhinosSwarmSystem.OnDestroyManager();
            updateZombiesTransformsSystem.OnDestroyManager();
            updateZombiesSystem.OnDestroyManager();
            
            //Bonuses.
            bonusesSystem.OnDestroyManager();
            
            //Projectiles.
            damageSystem.OnDestroyManager();
            calculateDamageDatasSystem.OnDestroyManager();
            projectilesSystem.OnDestroyManager();
            updateDamagesSystem.OnDestroyManager();
            
            //Units AI.
            zombiesTargetsSystem.OnDestroyManager();
            
            //Bunker.
            bunkerSystem.OnDestroyManager();
        }
        
        private void Update()
        {
            // A zero delta, as while time scale is 0, skips the whole frame: nothing is scheduled,
            // and the previous chain stays pending until the next frame with a non-zero delta.
            if (Time.deltaTime == 0) return;

            // Waits for last frame's chain before scheduling again, so main-thread work inside
            // these OnUpdate calls never overlaps the previous frame's jobs.
            dependency.Complete();

            #region Schedule
 
            //Heroes.
            dependency = updateHeroesTransformsSystem.OnUpdate(dependency);
            // Each line passes in the previous handle and stores the returned one, so reordering
            // these calls changes which jobs run after which results.
            dependency = inputSystem.OnUpdate(dependency);
            dependency = updateHeroesSystem.OnUpdate(dependency);
            
            //Zombies and rhinos.
            dependency = updateZombiesSystem.OnUpdate(dependency);

            //Units AI.
            dependency = updateStaticUnitsSystem.OnUpdate(dependency);
            
            //Projectiles & Damage.
            dependency = updateDamagesSystem.OnUpdate(dependency);

            //Zombies and rhinos.
            dependency = updateZombiesTransformsSystem.OnUpdate(dependency);
            // Rebuilt after updateZombiesTransformsSystem and before both swarm systems, so the
            // swarm jobs are scheduled behind the grid fill.
            dependency = obstaclesMapSystem.OnUpdate(dependency);
            dependency = swarmSystem.OnUpdate(dependency);
            dependency = rhinosSwarmSystem.OnUpdate(dependency);
            
            //Projectiles & Damage.
            dependency = calculateDamageDatasSystem.OnUpdate(dependency);

            //Heroes.
            dependency = heroesSystem.OnUpdate(dependency);
            dependency = deadHeroesSystem.OnUpdate(dependency);

            //Zombies and rhinos.
            dependency = zombiesSystem.OnUpdate(dependency);
            dependency = rhinosSystem.OnUpdate(dependency);
            dependency = staticUnitsSystem.OnUpdate(dependency);

            //Units AI.
            dependency = targetAreasSystem.OnUpdate(dependency);

            //Data.
            dependency = obstaclesSystem.OnUpdate(dependency);
            dependency = heroObstaclesSystem.OnUpdate(dependency);

            //Bonuses.
            dependency = bonusesSystem.OnUpdate(dependency);
            
            //Projectiles & Damage.
            dependency = damageSystem.OnUpdate(dependency);
            dependency = projectilesSystem.OnUpdate(dependency);
            
            //Units AI.
            dependency = zombiesTargetsSystem.OnUpdate(dependency);

            //Bunker.
            dependency = BunkerSystem.OnUpdate(dependency);

            #endregion
            // Sends the queued jobs to the worker threads now, instead of leaving them waiting
            // until something completes the handle.
            JobHandle.ScheduleBatchedJobs();
        }
        #endregion
    }
}
