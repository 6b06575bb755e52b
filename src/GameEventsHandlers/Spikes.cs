/*
 * Plays the event's audio clip when the config carries one, draws the SpikesColor pattern on the
 * hex grid at start, and draws the plain Spikes pattern on finish.
 */
namespace GameEventsHandlers
{
    public class Spikes : IGameEventHandler
    {
        public void OnStart(GameEventConfig info)
        {
            if (info is AudioClipGameEventConfig)
            {
                AudioManager.Instance.PlaySound((info as AudioClipGameEventConfig).AudioClip);
            }
            HexManager.Instance.CreateDrawing(HexDrawingType.SpikesColor);
        }

        public void OnUpdate(GameEventConfig info, float deltaTime)
        {
        }

        public void OnFinish(GameEventConfig info)
        {
            HexManager.Instance.CreateDrawing(HexDrawingType.Spikes);
        }
    }
}
