/*
 * Raises a circular hex wall around the hero's ground position for the perk duration. Unlike
 * FlagShield, the duration is not scaled by the multiplier and the second argument is 2.
 */
namespace PerkHandlers
{
    public class Hexawall : IPerkHandler
    {
        public bool IsActive => true;

        public void OnStart(HeroController hero, PerkConfig info)
        {
            SceneSingletonBehaviour<HexManager>.Instance.CreateCircleWall(MathTools.XZ(hero.transform.localPosition),
                2, info.Duration, 1f);
        }

        public void OnUpdate(HeroController hero, PerkConfig info, float deltaTime)
        {}

        public void OnFinish(HeroController hero, PerkConfig info)
        {}
    }
}
