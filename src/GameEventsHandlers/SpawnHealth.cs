/*
 * Spawns one Hp bonus through the bonuses manager when the event starts; nothing else happens.
 */
namespace GameEventsHandlers
{
    public class SpawnHealth : IGameEventHandler
    {
        public void OnStart(GameEventConfig info)
        {
            BonusesManager.Instance.Instantiate(BonusType.Hp);
        }

        public void OnUpdate(GameEventConfig info, float deltaTime)
        {
        }

        public void OnFinish(GameEventConfig info)
        {
        }
    }
}
