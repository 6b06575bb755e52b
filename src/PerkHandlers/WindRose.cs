/*
 * Fires 16 Windrose projectiles once, evenly spaced around the hero. They carry the hero's ranged
 * damage multipliers and the current freezing and poison values.
 */
using UnityEngine;

namespace PerkHandlers
{
    public class WindRose : IPerkHandler
    {
        private const int projectilesCount = 16;

        public bool IsActive => true;

        public void OnStart(HeroController hero, PerkConfig info)
        {
            // Each step is 360 / 16 = 22.5°. Quaternion.Euler turns forward about the Y axis, so i
            // = 4 aims at 90°, along +X.
            var angle = 360f / projectilesCount;
            for (int i = 0; i < projectilesCount; i++)
            {
                var direction = Quaternion.Euler(0, angle * i, 0) * Vector3.forward;
                // Each projectile spawns 1.5 units above the hero and targets every layer except
                // heroes.
                SceneSingletonBehaviour<ProjectilesManager>.Instance
                    .InstantiateProjectiles(ProjectileType.Windrose, WeaponType.None, CollisionLayer.Heroes,
                        CollisionLayer.AllExcludeHeroes,
                        hero.transform.localPosition + new Vector3(0, 1.5f, 0), direction,
                        hero.GetRangedDamageMultipliers(), hero.BulletsFreezing, hero.BulletsPoison);
            }
        }

        public void OnUpdate(HeroController hero, PerkConfig info, float deltaTime)
        {}

        public void OnFinish(HeroController hero, PerkConfig info)
        {}
    }
}
