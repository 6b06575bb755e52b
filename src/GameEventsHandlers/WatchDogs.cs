/*
 * Appends the wave named "Dogs" to the end of the zombie waves when the event starts; nothing else
 * happens.
 */
namespace GameEventsHandlers
{
    public class WatchDogs : IGameEventHandler
    {
        public void OnStart(GameEventConfig info)
        {
            ZombiesWavesManager.Instance.AddWaveToEndWithName("Dogs");
        }

        public void OnUpdate(GameEventConfig info, float deltaTime)
        {
        }

        public void OnFinish(GameEventConfig info)
        {
        }
    }
}
