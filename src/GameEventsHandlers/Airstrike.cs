namespace GameEventsHandlers
{
    /// <summary>
    /// Calls the air strike through the first hero alone, so it fires once however many players there are.
    /// </summary>
    public class Airstrike : IGameEventHandler
    {
        public void OnStart(GameEventConfig info)
        {
            PerksManager.Instance.UsePerk(HeroesManager.Instance.GetHero(0), PerkType.AirStrike, false);
        }

        public void OnUpdate(GameEventConfig info, float deltaTime)
        {
        }

        public void OnFinish(GameEventConfig info)
        {
        }
    }
}
