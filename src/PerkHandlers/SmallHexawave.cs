/*
 * Sends one hex wave out from the hero's ground position when the perk starts, using a fixed
 * HexWaveConfig passed by ref. AirStrike builds its waves with the same constructor but with
 * random depth and radius.
 */
using UnityEngine;

namespace PerkHandlers
{
    public class SmallHexawave : IPerkHandler
    {
        public bool IsActive => true;

        public void OnStart(HeroController hero, PerkConfig info)
        {
            var config = new HexWaveConfig(2, 0.2f, 2, 4, 10, false, true, true, true);
            SceneSingletonBehaviour<HexManager>.Instance
                .CreateWave(MathTools.XZ(hero.transform.localPosition), ref config);
        }

        public void OnUpdate(HeroController hero, PerkConfig info, float deltaTime)
        {}

        public void OnFinish(HeroController hero, PerkConfig info)
        {}
    }
}
