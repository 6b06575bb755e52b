/*
 * Places six mines once, evenly spaced on a circle of radius 6 around the hero's ground position.
 */
using UnityEngine;

namespace PerkHandlers
{
    public class Minesweeper : IPerkHandler
    {
        private const float mineCount = 6;
        private const float distance = 6;
        private float angle = 0;

        public bool IsActive => true;

        public void OnStart(HeroController hero, PerkConfig info)
        {
            var position = MathTools.XZ(hero.transform.localPosition);
            for (int i = 0; i < mineCount; i++)
            {
                // Steps are 2π/6, or 60°. Since x uses sin and y uses cos, i = 0 gives offset (0,
                // 6) and i = 1 gives about (5.20, 3.00).
                angle = i * Mathf.PI * 2 / mineCount;
                var pos = new Vector2(Mathf.Sin(angle), Mathf.Cos(angle)) * distance;
                SceneSingletonBehaviour<ArenaUnitsManager>.Instance.Instantiate(ArenaUnitType.Mine, position + pos);
            }
        }

        public void OnUpdate(HeroController hero, PerkConfig info, float deltaTime)
        {}

        public void OnFinish(HeroController hero, PerkConfig info)
        {}
    }
}
