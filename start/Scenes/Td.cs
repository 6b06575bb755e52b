// The game scene's tower defence: the bunker that drops in the arena's centre and the turrets the heroes buy around it.
using UnityEngine;

namespace Start.Scenes
{
    internal static class Td
    {
        public static void Manager(GameObject go) => Make.Add<TdManager>(go, "unitsRootTag", GameScene.UnitsRoot,
            "bunkerPrefab", Bunker(), "turretPrefab", Turret(), "installAudioClip", Prefabs.Clip("Turret Install"), "removeAudioClip", Prefabs.Clip("Turret Remove"));

        // The board ring around the bunker rises to boardHeight; at 0 it would take the full hex height, which no hero survives on.
        // The bunker's radius keeps a hero it pushes out (radius + 0.5) on that ring (ring 3): past the drop hole's rings, which rise,
        // and short of the arsenal's wall (ring 4), which is still up as the game starts.
        private static BunkerController Bunker()
        {
            GameObject bunker = Make.Prefab(Make.Object("Bunker"));
            Make.Add<AudioSource>(Make.Object("Audio", bunker.transform));
            return Make.Add<BunkerController>(bunker, "radiusObstacles", 2.15f, "boardHeight", 0.3f, "minScale", 1.05f, "hitScaleFactor", 0.05f, "transformToAnimate", Make.Object("Model", bunker.transform).transform,
                "fallingEffectGameObject", Make.Inactive("Falling Effect", bunker.transform),
                "explosionEffectGameObject", Make.Inactive("Explosion Effect", bunker.transform),
                "damageWaveConfig", new HexColorWaveConfig(0.5f, 4, 1, 2, true, false),
                "fallingAudioClips", Prefabs.Clips("Bunker Falling"), "explosionAudioClips", Prefabs.Clips("Bunker Explosion"), "fenceShakeAudioClips", Prefabs.Clips("Fence Shake"));
        }

        private static TurretController Turret()
        {
            GameObject turret = Make.Prefab(Make.Object("Turret"));
            Transform pole = Make.Object("Pole", turret.transform).transform;
            Make.Add<AudioSource>(Make.Object("Audio", turret.transform));
            // A hero touching the turret stands radius + 0.5 = 0.8 from it, inside the TdManager's SaleSide (1), so he can sell it or swap with it.
            return Make.Add<TurretController>(turret, "weaponSocketTransform", Make.Object("Socket", pole).transform, "turretPoleTransform", pole,
                "reloadAudioClips", Prefabs.Clips("Turret Reload"), "radiusObstacles", 0.3f);
        }
    }
}
