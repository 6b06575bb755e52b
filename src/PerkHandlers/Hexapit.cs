/*
 * Digs a hex hole at the hero's ground position when the perk starts and passes the perk duration
 * along. It differs from Hexahole only in the second argument, 10 instead of 1.
 */
namespace PerkHandlers
{
    public class Hexapit : IPerkHandler
    {
        public bool IsActive => true;

        public void OnStart(HeroController hero, PerkConfig info)
        {
            SceneSingletonBehaviour<HexManager>.Instance.CreateHole(MathTools.XZ(hero.transform.localPosition),
                2, 10, info.Duration, 1f);
        }

        public void OnUpdate(HeroController hero, PerkConfig info, float deltaTime)
        {}

        public void OnFinish(HeroController hero, PerkConfig info)
        {}
    }
}
