/*
 * Fills the current xp level when the event starts.
 */
namespace GameEventsHandlers
{
    public class GiveLevel : IGameEventHandler
    {
        public void OnStart(GameEventConfig info)
        {
            var xpState = GameStatisticManager.Instance.XpStateInfo;
            // Adds exactly the missing xp: with a level max of 100 and 70 gained, 30 is added.
            xpState.AddXp(xpState.CurrentLevelMaxXp - xpState.CurrentLevelXp, true);
        }

        public void OnUpdate(GameEventConfig info, float deltaTime)
        {
        }

        public void OnFinish(GameEventConfig info)
        {
        }
    }
}
