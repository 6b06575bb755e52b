using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using VELTENOR.Tiltfive;
using Xunit;

namespace Game.Tests
{
    public class SurvivalTests
    {
        private static HeroController Hero => SceneSingletonBehaviour<HeroesManager>.Instance.GetHero(0);

        private static GameStatisticManager Stats => SceneSingletonBehaviour<GameStatisticManager>.Instance;

        // Steers the hero with the move axes onto a spot, as a player would.
        private static void WalkTo(Session session, Vector3 target)
        {
            for (int i = 0; i < 300; i++)
            {
                Vector3 delta = target - Hero.transform.localPosition;
                var direction = new Vector2(delta.x, delta.z);
                if (direction.magnitude < 0.3f)
                {
                    break;
                }
                direction.Normalize();
                session.Do("axis MoveHorizontal " + direction.x.ToString(CultureInfo.InvariantCulture),
                    "axis MoveVertical " + direction.y.ToString(CultureInfo.InvariantCulture), "frames 1");
            }
            session.Do("axis MoveHorizontal 0", "axis MoveVertical 0", "frames 2");
        }

        [Fact]
        public void BonusesSpawnAndTheHeroCollectsThemWithTheirEffect()
        {
            var session = PlayTests.Started("Survival");
            var collected = new HashSet<string>();
            for (int second = 0; second < 90 && collected.Count < 4; second++)
            {
                session.Do("seconds 1");
                BaseBonusController bonus = SceneSingletonBehaviour<BonusesManager>.Instance.AliveBonuses
                    .Where(b => b.Type != BonusType.WeaponPistol).OrderBy(b => (b.transform.localPosition - Hero.transform.localPosition).sqrMagnitude).FirstOrDefault();
                if (bonus == null)
                {
                    continue;
                }
                BonusType type = bonus.Type;
                int xp = Stats.XpStateInfo.Xp, hpBoxes = Stats.HealthBonusesCollected;
                WalkTo(session, bonus.transform.localPosition);
                if (type == BonusType.Hp)
                {
                    Assert.Equal(hpBoxes + 1, Stats.HealthBonusesCollected);
                    collected.Add("hp");
                }
                else if (type == BonusType.Xp)
                {
                    Assert.True(Stats.XpStateInfo.Xp >= xp + 25);
                    collected.Add("xp");
                }
                else if (BonusTools.ConvertBonusToWeapon(type) != WeaponType.None)
                {
                    Assert.NotEqual(WeaponType.Pistol, Hero.GetWeapon().Type);
                    collected.Add("weapon");
                }
                else
                {
                    Assert.True(Hero.transform.Find("Effect " + type).gameObject.activeSelf);
                    collected.Add("rune");
                }
            }
            Assert.Equal(4, collected.Count);
            Assert.Empty(EngineLoop.Exceptions);
        }
    }
}
