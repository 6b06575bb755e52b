/*
 * Clears the bonuses of the bonuses manager when the event starts; update and finish do nothing.
 */
namespace GameEventsHandlers
{
    public class BonusClean : IGameEventHandler
    {
        public void OnStart(GameEventConfig info)
        {
            BonusesManager.Instance.Clean();
        }

        public void OnUpdate(GameEventConfig info, float deltaTime)
        {
        }

        public void OnFinish(GameEventConfig info)
        {
        }
    }
}
