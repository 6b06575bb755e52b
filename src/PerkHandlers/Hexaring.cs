/*
 * Digs a hex hole at the hero's ground position when the perk starts and passes the perk duration
 * along. It differs from Hexahole only in the first argument, 10 instead of 2.
 */
namespace PerkHandlers
{
    public class Hexaring : IPerkHandler
    {
        public bool IsActive => true;

        public void OnStart(HeroController hero, PerkConfig info)
        {
            SceneSingletonBehaviour<HexManager>.Instance.CreateHole(MathTools.XZ(hero.transform.localPosition),
                10, 1, info.Duration, 1f);
        }

        public void OnUpdate(HeroController hero, PerkConfig info, float deltaTime)
        {}

        public void OnFinish(HeroController hero, PerkConfig info)
        {}
    }
}
