/*
 * Switches the post effect to OldFilm and doubles the game time scale while the event runs,
 * undoing both on finish.
 */
namespace GameEventsHandlers
{
    public class OldFilm : IGameEventHandler
    {
        private const float timeScale = 2f;

        public void OnStart(GameEventConfig info)
        {
            EffectsManager.Instance.GameEffect = GamePostEffect.EffectType.OldFilm;
            GameManager.Instance.TimeScale *= timeScale;
        }

        public void OnUpdate(GameEventConfig info, float deltaTime)
        {
        }

        public void OnFinish(GameEventConfig info)
        {
            // The effect is reset only if it is still OldFilm, so an effect set elsewhere
            // meanwhile stays; the division undoes the doubling, as in 1 to 2 and back to 1.
            if(EffectsManager.Instance.GameEffect == GamePostEffect.EffectType.OldFilm)
            {
                EffectsManager.Instance.GameEffect = GamePostEffect.EffectType.None;
            }
            GameManager.Instance.TimeScale /= timeScale;
        }
    }
}
