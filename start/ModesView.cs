// What 'show' adds for the arena the screen would show in a game: the bunker and turrets, the wave and what its actions set, the bosses, the arena units and the running game events.
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using VELTENOR.Tiltfive;

namespace Start
{
    internal static class ModesView
    {
        public static IEnumerable<string> Lines()
        {
            if (GameManager.Instance == null || GameManager.Instance.CurrentGameState != GameState.Started)
            {
                yield break;
            }
            if (TdManager.Instance.Bunker.gameObject.activeSelf)
            {
                yield return "bunker " + Mathf.CeilToInt(TdManager.Instance.Bunker.Health) + " hp, " + TdManager.Instance.AliveTurrets.Count() + " turrets";
            }
            // What the wave actions set: the waves grow harder, the xp and bonuses richer, and the floor cracks.
            ZombiesManager zombies = ZombiesManager.Instance;
            yield return string.Format(CultureInfo.InvariantCulture, "wave {0}: zombies hp x{1:0.##} damage x{2:0.##} speed x{3:0.##}, units hp x{4:0.##}, xp per kill x{5:0.##}, bonuses x{6:0.##}, {7} fissures",
                ZombiesWavesManager.Instance.PassedWavesCount, zombies.HpMultiplier, zombies.DamageMultiplier, zombies.SpeedMultiplier, ArenaUnitsManager.Instance.HpMultiplier,
                GameStatisticManager.Instance.XpStateInfo.XpPerKillMultiplier, BonusesManager.Instance.StatsMultiplier, ArenaUnitsManager.Instance.FissuresPerSpawn);
            foreach (BaseZombieController zombie in ZombiesManager.Instance.AliveZombies.Where(z => ZombiesManager.IsZombieTypeBoss(z.Config.type)))
            {
                yield return "boss " + zombie.Config.type + " " + Mathf.CeilToInt(zombie.Health) + " hp";
            }
            foreach (BaseArenaUnitController unit in ArenaUnitsManager.Instance.AliveArenaUnits)
            {
                yield return string.Format(CultureInfo.InvariantCulture, "unit {0} at ({1:0.0}, {2:0.0}) health {3:0}", unit.Type,
                    unit.transform.localPosition.x, unit.transform.localPosition.z, unit.Health);
            }
        }
    }
}
