// The game scene's weapons: weapon prefabs, their projectile configs and the weapon pickups laid out by the arsenal.
using System.Collections.Generic;
using UnityEngine;

namespace Start.Scenes
{
    /// <summary>
    /// The order of Types drives both Progress.Unlocks and the order of Pickups.
    /// </summary>
    internal static class Weapons
    {
        /// <summary>
        /// Pistol comes first and gets no unlock time. Each later position adds 30 to its unlock
        /// time.
        /// </summary>
        public static readonly WeaponType[] Types =
            { WeaponType.Pistol, WeaponType.Shotgun, WeaponType.Spreadgun, WeaponType.Pipyakagun, WeaponType.Tesla, WeaponType.Volcano,
              WeaponType.Revolver, WeaponType.Uzi, WeaponType.Crossbow, WeaponType.Plasmagun, WeaponType.Flaregun, WeaponType.M16, WeaponType.M60, WeaponType.Razorgun };

        /// <summary>
        /// Each call passes the base projectile's config name, the shot effect, the magazine size,
        /// the shooting cooldown and the reloading time, then any extra name/value pairs.
        /// Pipyakagun fires PipyakagunLeft, and its Right and Parts configs are defined in
        /// Projectiles.
        /// </summary>
        public static WeaponController[] Prefabs() => new[]
        {
            Weapon<WeaponController>(WeaponType.Pistol, "Pistol", "PistolShoot", 12, 0.3f, 1f),
            Weapon<WeaponController>(WeaponType.Shotgun, "Shotgun", "ShotgunShoot", 6, 0.8f, 1.5f),
            Weapon<SpreadgunWeaponController>(WeaponType.Spreadgun, "Spreadgun", "PistolShoot", 8, 0.6f, 1.5f,
                "waveConfig", new HexSectorWaveConfig(Vector2.up, 60f, 0.3f, 0.3f, 0.3f, 6, 1, true, false), "weveOffset", 1f),
            Weapon<PipyakagunWeaponController>(WeaponType.Pipyakagun, "PipyakagunLeft", "PistolShoot", 10, 0.5f, 1.5f),
            Weapon<TeslaWeaponController>(WeaponType.Tesla, "Tesla", "TeslaEmitter", 4, 0.5f, 2f,
                "teslaBallEffect", Make.Item<EffectTypeInfo>("type", "TeslaShotAlive"), "teslaBallMoveDuration", 1.5f, "teslaBallStayAliveDuration", 4f,
                "teslaBallMoveSpeed", 6f, "teslaBallMoveAcceleration", 0f, "teslaBallShootCooldown", 0.25f),
            Weapon<VolcanoWeaponController>(WeaponType.Volcano, "Volcano", "PistolShoot", 60, 0.1f, 2f,
                "postShellsAudioClips", Scenes.Prefabs.Clips("Volcano Shells"), "projectilesPerShot", 3, "projectilesPerShotDistance", 0.3f,
                "preShotingAudioClip", Scenes.Prefabs.Clip("Volcano Pre Shooting"), "loopShotingAudioClip", Scenes.Prefabs.Clip("Volcano Loop Shooting"),
                "postShotingAudioClip", Scenes.Prefabs.Clip("Volcano Post Shooting"), "preMotorAudioClip", Scenes.Prefabs.Clip("Volcano Pre Motor"),
                "loopMotorAudioClip", Scenes.Prefabs.Clip("Volcano Loop Motor"), "postMotorAudioClip", Scenes.Prefabs.Clip("Volcano Post Motor")),
            Weapon<WeaponController>(WeaponType.Revolver, "Revolver", "PistolShoot", 6, 0.4f, 1.2f),
            Weapon<WeaponController>(WeaponType.Uzi, "Uzi", "PistolShoot", 30, 0.08f, 1.5f, "shootingBurst", true),
            Weapon<WeaponController>(WeaponType.Crossbow, "Crossbow", "PistolShoot", 5, 0.6f, 1.5f, "alwaysPiercing", true),
            Weapon<WeaponController>(WeaponType.Plasmagun, "Plasmagun", "PistolShoot", 20, 0.25f, 1.5f),
            Weapon<WeaponController>(WeaponType.Flaregun, "Flaregun", "PistolShoot", 4, 0.8f, 2f),
            Weapon<WeaponController>(WeaponType.M16, "M16", "PistolShoot", 30, 0.12f, 1.5f, "shootingBurst", true),
            Weapon<WeaponController>(WeaponType.M60, "M60", "PistolShoot", 100, 0.1f, 3f, "shootingBurst", true),
            Weapon<WeaponController>(WeaponType.Razorgun, "Razorgun", "PistolShoot", 8, 0.5f, 1.5f),
        };

        /// <summary>
        /// Clip names are built from the type's name, so Uzi gets "Uzi Shot", "Uzi Shells", "Uzi
        /// Pre Reloading" and so on. The socket name "RightHand" matches the child that
        /// Prefabs.Hero gives every skin.
        /// </summary>
        private static T Weapon<T>(WeaponType type, string projectile, string shotEffect, int magazine, float cooldown, float reloading, params object[] fields)
            where T : WeaponController
        {
            // The prefab object is named after the WeaponType's ToString.
            GameObject go = Make.Prefab(Make.Object(type.ToString()));
            // Every weapon gets a looping Audio child.
            Make.Add<AudioSource>(Make.Object("Audio", go.transform), "loop", true);
            var common = new List<object>
            {
                "type", type, "baseProjectileType", Make.Item<ProjectileTypeInfo>("type", projectile), "shotEffect", Make.Item<EffectTypeInfo>("type", shotEffect),
                "nameId", GameStatisticTools.WeaponTypeToLocalizationKey(type).ToString(), "socketName", "RightHand", "magazineSize", magazine,
                "effectTransform", Make.Object("Muzzle", go.transform).transform, "aimingDuration", 0.1f, "shootingDuration", 0.1f,
                "shootingCooldownDuration", cooldown, "reloadingDuration", reloading, "shotAudioClips", Scenes.Prefabs.Clips(type + " Shot"),
                "shellsAudioClips", Scenes.Prefabs.Clips(type + " Shells"), "preReloadingAudioClip", Scenes.Prefabs.Clip(type + " Pre Reloading"),
                "loopReloadingAudioClip", Scenes.Prefabs.Clip(type + " Loop Reloading"), "postReloadingAudioClip", Scenes.Prefabs.Clip(type + " Post Reloading"),
            };
            // The type-specific pairs go after the common ones, such as Tesla's ball settings or
            // "shootingBurst" for Uzi, M16 and M60.
            common.AddRange(fields);
            return Make.Add<T>(go, common.ToArray());
        }

        /// <summary>
        /// The numeric arguments are count, sector, speed and damage. Shotgun fires 5 projectiles
        /// across a 40 sector, and every other config fires one with a sector of 0.
        /// </summary>
        public static ProjectileConfig[] Projectiles() => new[]
        {
            Projectile("Pistol", 1, 0f, 20f, 100f, "PistolShootAlive", "Simple"),
            Projectile("Shotgun", 5, 40f, 15f, 60f, "ShotgunShotAlive", "Simple"),
            Projectile("Spreadgun", 1, 0f, 15f, 80f, "SpreadgunShot", "SpredgunExplosion"),
            Projectile("PipyakagunLeft", 1, 0f, 15f, 80f, "PipyakaBall", "Parts", "FloatingLeft"),
            Projectile("PipyakagunRight", 1, 0f, 15f, 80f, "PipyakaBall", "Parts", "FloatingRight"),
            Projectile("PipyakagunParts", 1, 0f, 10f, 30f, "PipyakaPartBall", "Simple"),
            Projectile("Tesla", 1, 0f, 1f, 60f, "TeslaShotAlive", "Simple"),
            Projectile("Volcano", 1, 0f, 25f, 40f, "VolcanoShotAlive", "Simple"),
            Projectile("Revolver", 1, 0f, 25f, 200f, "PistolShootAlive", "Simple"),
            Projectile("Uzi", 1, 0f, 20f, 40f, "UziShotAlive", "Simple"),
            Projectile("Crossbow", 1, 0f, 20f, 150f, "PlasmaBow", "Simple"),
            Projectile("Plasmagun", 1, 0f, 15f, 80f, "PlazmaBall", "PossibleExplosion"),
            Projectile("Flaregun", 1, 0f, 12f, 100f, "RocketRed", "Explosion"),
            Projectile("M16", 1, 0f, 25f, 60f, "PistolShootAlive", "Simple"),
            Projectile("M60", 1, 0f, 25f, 70f, "PistolShootAlive", "Simple"),
            Projectile("Razorgun", 1, 0f, 12f, 60f, "RazorgunShotAlive", "BounceNearest"),
            // The perks' shots: the rainbow blast, whose end brings the battle music back, and the wind rose's ring.
            Projectile("Rainbow", 1, 0f, 15f, 500f, "RainbowShotAlive", "Rainbow"),
            Projectile("Windrose", 1, 0f, 20f, 200f, "PistolShootAlive", "Simple"),
        };

        /// <summary>
        /// The radius is 0.4 for names starting with "Pipyakagun" (Left, Right and Parts) and 0.2
        /// otherwise. The duration is 0.25 for Tesla and 2 otherwise. The hit type serves both
        /// flesh and obstacles, and destroyType is "Simple" except for Rainbow, which reuses its
        /// "Rainbow" hit type.
        /// </summary>
        private static ProjectileConfig Projectile(string type, int count, float sector, float speed, float damage, string aliveEffect, string hit, string move = "Simple") =>
            Make.Asset<ProjectileConfig>(type, "projectile", Make.Item<ProjectileTypeInfo>("type", type), "count", count, "sector", sector,
                "radius", type.StartsWith("Pipyakagun") ? 0.4f : 0.2f, "duration", type == "Tesla" ? 0.25f : 2f, "speed", speed, "damage", damage,
                "aliveEffects", new[] { Make.Item<EffectTypeInfo>("type", aliveEffect) }, "hitEffect", Make.Item<EffectTypeInfo>("type", "BulletHitFlesh"),
                "moveType", Make.Item<ProjectileMoveTypeInfo>("type", move), "hitFleshType", Make.Item<ProjectileHitTypeInfo>("type", hit),
                "hitObstacleType", Make.Item<ProjectileHitTypeInfo>("type", hit), "destroyType", Make.Item<ProjectileHitTypeInfo>("type", type == "Rainbow" ? hit : "Simple"),
                "hitFleshAudioClips", Scenes.Prefabs.Clips("Hit Flesh"), "hitConcreteAudioClips", Scenes.Prefabs.Clips("Hit Concrete"), "hitMetalAudioClips", Scenes.Prefabs.Clips("Hit Metal"));

        // One pickup per weapon; the arsenal lays out those unlocked, and the weapons waves drop the others.
        public static List<BaseBonusController> Pickups()
        {
            var pickups = new List<BaseBonusController>();
            // Pickups follow the order of Types, one per weapon.
            foreach (WeaponType type in Types)
            {
                // Each pickup is named "Pickup " plus the weapon type, for example "Pickup Uzi".
                GameObject go = Make.Prefab(Make.Object("Pickup " + type));
                Make.Add<AudioSource>(Make.Object("Audio", go.transform));
                Bonuses.Animate(go);
                // Each weapon type is converted to its bonus type. The collection radius of 0.6 is
                // slightly larger than the radius of 0.5.
                pickups.Add(Make.Add<WeaponBonusController>(go, "type", BonusTools.ConvertWeaponToBonus(type), "radius", 0.5f, "collectionRadius", 0.6f,
                    "appearingAudioClip", Scenes.Prefabs.Clip("Pickup Appearing"), "disappearingAudioClip", Scenes.Prefabs.Clip("Pickup Disappearing")));
            }
            return pickups;
        }
    }
}
