/*
 * Fires four crossbow projectiles from each alive player hero when the event starts, one along
 * each quarter turn around the vertical axis.
 */
using UnityEngine;

namespace GameEventsHandlers
{
    public class XbowRose : IGameEventHandler
    {
        private const int projectilesCount = 4;

        public void OnStart(GameEventConfig info)
        {
            foreach (var hero in HeroesManager.Instance.AlivePlayerHeroes)
            {
                var angleStep = 90f;
                for (var i = 0; i < projectilesCount; i++)
                {
                    // Rotating forward by 0, 90, 180 and 270 degrees about Y gives forward, right,
                    // back and left.
                    var direction = Quaternion.Euler(0f, angleStep * i, 0f) * Vector3.forward;
                    // Each shot starts at the hero's position, raised by the default projectile
                    // height.
                    var position = hero.transform.localPosition + new Vector3(0f, ProjectilesManager.Instance.DefaultProjectileHeight, 0f);
                    // Passes Heroes and AllExcludeHeroes as the collision layers, along with the
                    // hero's ranged damage multipliers and freezing and poison flags.
                    ProjectilesManager.Instance.InstantiateProjectiles(ProjectileType.Crossbow, WeaponType.None, CollisionLayer.Heroes, CollisionLayer.AllExcludeHeroes, position, direction, hero.GetRangedDamageMultipliers(), hero.BulletsFreezing, hero.BulletsPoison, true, 0f);
                }
            }
        }

        public void OnUpdate(GameEventConfig info, float deltaTime)
        {
        }

        public void OnFinish(GameEventConfig info)
        {
        }
    }
}
