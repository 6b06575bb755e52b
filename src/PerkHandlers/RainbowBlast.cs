/*
 * Sets the hero's RainbowBlast flag. When the config is a RainbowBlastPerkConfig, it also calls
 * PauseMusic(0), plays the config's clip through PlayMusic(1, …) and sends the config's drawing
 * across the hex floor from the arena center. Nothing is undone on finish, the flag included.
 */
using UnityEngine;

namespace PerkHandlers
{
    public class RainbowBlast : IPerkHandler
    {
        public bool IsActive => true;

        public void OnStart(HeroController hero, PerkConfig info)
        {
            hero.RainbowBlast = true;
            
            if (info is RainbowBlastPerkConfig rainbowBlastInfo)
            {
                var am = SceneSingletonBehaviour<AudioManager>.Instance;
                am.PauseMusic(0);
                am.PlayMusic(1, rainbowBlastInfo.RainbowBlastAudioClip, 0, true);
                var config = new HexDrawingWaveConfig(2f, 35);
                SceneSingletonBehaviour<HexManager>.Instance
                    .CreateDrawingWave(Vector2.zero, ref config, rainbowBlastInfo.RainbowBlastDrawing);
            }
        }

        public void OnUpdate(HeroController hero, PerkConfig info, float deltaTime)
        {}

        public void OnFinish(HeroController hero, PerkConfig info)
        {}
    }
}
