/*
 * Clears the arena for the perk's span. OnStart sends a white color wave from the center, pauses
 * ArenaUnitsManager and sets KillUnits. OnFinish clears KillUnits, then calls Clean and then
 * Resume, undoing the start in reverse order.
 */
using UnityEngine;

namespace PerkHandlers
{
    public class ArenaClean : IPerkHandler
    {
        public bool IsActive => true;

        public void OnStart(HeroController hero, PerkConfig info)
        {
            var config = new HexColorWaveConfig(2.5f, 0, 35, 7, true, false);
            SceneSingletonBehaviour<HexManager>.Instance
                .CreateColorWave(Vector2.zero, new Color(1,1,1), false, ref config);
            SceneSingletonBehaviour<ArenaUnitsManager>.Instance.Pause();
            SceneSingletonBehaviour<ArenaUnitsManager>.Instance.KillUnits = true;
        }

        public void OnUpdate(HeroController hero, PerkConfig info, float deltaTime)
        {}

        public void OnFinish(HeroController hero, PerkConfig info)
        {
            SceneSingletonBehaviour<ArenaUnitsManager>.Instance.KillUnits = false;
            SceneSingletonBehaviour<ArenaUnitsManager>.Instance.Clean();
            SceneSingletonBehaviour<ArenaUnitsManager>.Instance.Resume();
        }
    }
}
