/*
 * Appends the wave named "WayMoreZombies" to the end of the zombie waves when the event starts;
 * nothing else happens.
 */
namespace GameEventsHandlers
{
    public class WayMoreZombies : IGameEventHandler
    {
        public void OnStart(GameEventConfig info)
        {
            ZombiesWavesManager.Instance.AddWaveToEndWithName("WayMoreZombies");
        }

        public void OnUpdate(GameEventConfig info, float deltaTime)
        {
        }

        public void OnFinish(GameEventConfig info)
        {
        }
    }
}
