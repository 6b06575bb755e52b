/*
 * Game event that makes each alive player hero use the BurningPhoenix perk and then kills it;
 * update and finish are empty.
 */
using UnityEngine;

namespace GameEventsHandlers
{
    public class Die : IGameEventHandler
    {
        public void OnStart(GameEventConfig info)
        {
            foreach (var heroController in HeroesManager.Instance.AlivePlayerHeroes)
            {
                // This runs before Kill, so whatever the perk sets up on the hero is in place when
                // the hero dies.
                PerksManager.Instance.UsePerk(heroController, PerkType.BurningPhoenix, false);
                heroController.Kill();
            }
        }

        public void OnUpdate(GameEventConfig info, float deltaTime)
        {
        }

        public void OnFinish(GameEventConfig info)
        {
        }
    }
}
