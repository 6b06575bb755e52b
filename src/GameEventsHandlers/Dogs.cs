/*
 * Appends the wave named "SmallDogs" to the end of the zombie waves when the event starts; nothing
 * else happens.
 */
namespace GameEventsHandlers
{
    public class Dogs : IGameEventHandler
    {
        public void OnStart(GameEventConfig info)
        {
            ZombiesWavesManager.Instance.AddWaveToEndWithName("SmallDogs");
        }

        public void OnUpdate(GameEventConfig info, float deltaTime)
        {
        }

        public void OnFinish(GameEventConfig info)
        {
        }
    }
}
