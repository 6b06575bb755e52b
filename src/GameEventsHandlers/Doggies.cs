/*
 * Appends the wave named "Runners" to the end of the zombie waves when the event starts; nothing
 * else happens.
 */
namespace GameEventsHandlers
{
    public class Doggies : IGameEventHandler
    {
        public void OnStart(GameEventConfig info)
        {
            ZombiesWavesManager.Instance.AddWaveToEndWithName("Runners");
        }

        public void OnUpdate(GameEventConfig info, float deltaTime)
        {
        }

        public void OnFinish(GameEventConfig info)
        {
        }
    }
}
