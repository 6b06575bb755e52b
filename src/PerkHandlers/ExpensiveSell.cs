/*
 * Sets TdManager's money multiplier to 1.5 and blocks buying for the perk's span. It remembers the
 * previous multiplier so that OnFinish can put it back and allow buying again.
 */
namespace PerkHandlers
{
    public class ExpensiveSell : IPerkHandler
    {
        /// <summary>
        /// Holds the multiplier read in OnStart; OnFinish writes it back, so the two calls must run
        /// in that order on the same instance.
        /// </summary>
        private float moneyMultiplier = 0;

        public bool IsActive => true;

        public void OnStart(HeroController hero, PerkConfig info)
        {
            var manager = SceneSingletonBehaviour<TdManager>.Instance;
            moneyMultiplier = manager.MoneyMultiplier;
            manager.MoneyMultiplier = 1.5f;
            manager.CanBuy = false;
        }

        public void OnUpdate(HeroController hero, PerkConfig info, float deltaTime)
        {}

        public void OnFinish(HeroController hero, PerkConfig info)
        {
            var manager = SceneSingletonBehaviour<TdManager>.Instance;
            manager.MoneyMultiplier = moneyMultiplier;
            manager.CanBuy = true;
        }
    }
}
