/*
 * Drops a mine at the hero's ground position every 0.6 s of accumulated update time while the perk
 * runs.
 */
using UnityEngine;

namespace PerkHandlers
{
    public class Miner : IPerkHandler
    {
        /// <summary>
        /// Starts at minesDelay, so the first mine is placed on the first update rather than 0.6 s
        /// in.
        /// </summary>
        private float time = minesDelay;
        private const float minesDelay = 0.6f;

        public bool IsActive => true;

        public void OnStart(HeroController hero, PerkConfig info)
        {}

        public void OnUpdate(HeroController hero, PerkConfig info, float deltaTime)
        {
            time += deltaTime;
            if (time >= minesDelay)
            {
                var position = MathTools.XZ(hero.transform.localPosition);
                SceneSingletonBehaviour<ArenaUnitsManager>.Instance.Instantiate(ArenaUnitType.Mine, position);
                // Reset to 0 rather than reduced by minesDelay, so the surplus of a long frame is
                // lost: a total of 0.7 s gives one mine and the next wait starts from zero.
                time = 0;
            }
        }

        public void OnFinish(HeroController hero, PerkConfig info)
        {}
    }
}
