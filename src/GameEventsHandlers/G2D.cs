/*
 * Kills every zombie except the boss, then spawns 40 Xp bonuses, one Instantiate call each, when
 * the event starts.
 */
namespace GameEventsHandlers
{
    public class G2D : IGameEventHandler
    {
        public void OnStart(GameEventConfig info)
        {
            ZombiesManager.Instance.KillAllButBoss();
            for (var i = 0; i < 40; i++)
            {
                BonusesManager.Instance.Instantiate(BonusType.Xp);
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
