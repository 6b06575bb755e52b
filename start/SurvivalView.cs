// What 'show' adds for a running game's hero and pickups: where the hero stands, his health, armour and weapon, the zombies and the pickups on the floor.
// A street lamp that a shot hits plays its sound.
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using VELTENOR.Tiltfive;

namespace Start
{
    internal static class SurvivalView
    {
        public static IEnumerable<string> Lines()
        {
            if (GameManager.Instance == null || GameManager.Instance.CurrentGameState < GameState.Prepare)
            {
                yield break;
            }
            foreach (HeroController hero in HeroesManager.Instance.AllPlayerHeroes.Where(h => h.gameObject.activeInHierarchy))
            {
                yield return string.Format(CultureInfo.InvariantCulture, "hero {0} at {1} health {2:0} armor {3:0} weapon {4} {5}", hero.PlayerIndex + 1,
                    Where(hero.transform), hero.Health - hero.Armor, hero.Armor, hero.GetWeapon()?.Type ?? WeaponType.None, hero.CurrentAction);
            }
            foreach (BaseZombieController zombie in ZombiesManager.Instance.AliveZombies)
            {
                yield return "zombie " + zombie.Config.type + " at " + Where(zombie.transform);
            }
            // A pickup collected or run out plays its disappearing; it is no longer in the bonuses system.
            VELTENOR.Entities.SystemsManager.Instance.BonusesSystem.GetDataArraysUnsafe(out VELTENOR.Entities.BonusArrayData collectable);
            foreach (BaseBonusController bonus in BonusesManager.Instance.AliveBonuses)
            {
                bool here = Enumerable.Range(0, collectable.count).Any(i => collectable.bonuses[i] == bonus);
                yield return "pickup " + bonus.Type + " at " + Where(bonus.transform) + (here ? "" : " disappearing");
            }
            foreach (StaticObstacleController obstacle in Object.FindObjectsOfType<StaticObstacleController>().Where(o => o.GetComponentInChildren<AudioSource>().isPlaying))
            {
                yield return obstacle.name + " hit";
            }
        }

        private static string Where(Transform t) => string.Format(CultureInfo.InvariantCulture, "({0:0.0}, {1:0.0})", t.localPosition.x, t.localPosition.z);
    }
}
