/// <summary>
/// Implements IGameEventHandler with empty start, update and finish callbacks, so handling an event
/// through it has no effect.
/// </summary>
public class EmptyGameEventHandler : IGameEventHandler
{
    public void OnStart(GameEventConfig config)
    {
    }

    public void OnUpdate(GameEventConfig config, float deltaTime)
    {
    }

    public void OnFinish(GameEventConfig config)
    {
    }
}
