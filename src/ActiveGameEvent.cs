/// <summary>
/// Tracks one running game event. Update adds the frame delta to elapsed time. While that stays
/// below the config's Duration, it passes the delta to OnUpdate and returns true; once reached, it
/// calls OnFinish and returns false. Finish calls OnFinish without touching the clock.
/// </summary>
public class ActiveGameEvent
{
    private float time;
    private GameEventConfig config;
    private IGameEventHandler handler;

    public GameEventConfig Config
    {
        get
        {
            return config;
        }
    }

    public IGameEventHandler Handler
    {
        get
        {
            return handler;
        }
    }

    public ActiveGameEvent(GameEventConfig config, IGameEventHandler handler)
    {
        this.config = config;
        this.handler = handler;
        time = 0;
    }

    public bool Update(float deltaTime)
    {
        time += deltaTime;

        if (time >= config.Duration)
        {
            handler.OnFinish(config);
            return false;
        }
        else
        {
            handler.OnUpdate(config, deltaTime);
            return true;
        }
    }

    public void Reset()
    {
        time = 0;
    }

    public void Finish()
    {
        handler.OnFinish(config);
    }
}
