/*
 * Kills every zombie except the boss when the event starts; update and finish do nothing.
 */
namespace GameEventsHandlers
{
    public class KillAll : IGameEventHandler
    {
        public void OnStart(GameEventConfig info)
        {
            ZombiesManager.Instance.KillAllButBoss();
        }

        public void OnUpdate(GameEventConfig info, float deltaTime)
        {
        }

        public void OnFinish(GameEventConfig info)
        {
        }
    }
}
