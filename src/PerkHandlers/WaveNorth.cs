/*
 * Perk that starts a hex sector wave at the point (0, 30) heading along Vector2.down, toward the
 * origin. It then schedules hole creation at the hero's position through InvokeTools, passing the
 * hero as the first argument.
 */
using UnityEngine;

namespace PerkHandlers
{
    public class WaveNorth : IPerkHandler
    {
        public bool IsActive => true;

        public void OnStart(HeroController hero, PerkConfig info)
        {
            HexSectorWaveConfig config = new HexSectorWaveConfig(Vector2.down,
                10, 
                2, 
                0.5f, 
                5f,
                0,
                40,
                true,
                true);
            HexManager.Instance.CreateSectorWave(new Vector2(0, 30), ref config);
            InvokeTools.InvokeRepeatingWithDuration(hero, () =>
            {
                // The hero's position is read inside the lambda on each call, so each hole is made
                // where the hero stands at that moment.
                HexManager.Instance.CreateHole(hero.transform.localPosition.XZ(),
                    0,
                    1,
                    0,
                    0,
                    0.25f);
            }, null, 0, 0, 2f);
        }

        public void OnUpdate(HeroController hero, PerkConfig info, float deltaTime)
        {
        }

        public void OnFinish(HeroController hero, PerkConfig info)
        {
        }
    }
}
