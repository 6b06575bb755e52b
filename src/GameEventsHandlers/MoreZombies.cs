/*
 * Appends the wave named "MoreZombies" to the end of the zombie waves when the event starts;
 * nothing else happens.
 */
namespace GameEventsHandlers
{
    public class MoreZombies : IGameEventHandler
    {
        public void OnStart(GameEventConfig info)
        {
            ZombiesWavesManager.Instance.AddWaveToEndWithName("MoreZombies");
        }

        public void OnUpdate(GameEventConfig info, float deltaTime)
        {
        }

        public void OnFinish(GameEventConfig info)
        {
        }
    }
}
