/*
 * Appends two "Dogs" waves and then one "WayMoreZombies" wave to the end of the zombie waves, in
 * that order, when the event starts.
 */
namespace GameEventsHandlers
{
    public class Hardcore : IGameEventHandler
    {
        public void OnStart(GameEventConfig info)
        {
            ZombiesWavesManager.Instance.AddWaveToEndWithName("Dogs");
            ZombiesWavesManager.Instance.AddWaveToEndWithName("Dogs");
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
