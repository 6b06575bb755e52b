/*
 * Perk that turns on the OldFilm post effect and doubles the game time scale; finish divides the
 * scale back and clears the effect.
 */
using UnityEngine;

namespace PerkHandlers
{
    public class OldFilm : IPerkHandler
    {
        public bool IsActive => true;

        private const float timeScale = 2f;

        public void OnStart(HeroController hero, PerkConfig info)
        {
            EffectsManager.Instance.GameEffect = GamePostEffect.EffectType.OldFilm;
            // Multiplying here and dividing at finish keeps other changes to the scale, e.g. 0.5
            // becomes 1 and then 0.5 again.
            GameManager.Instance.TimeScale *= timeScale;
        }
    

        public void OnUpdate(HeroController hero, PerkConfig info, float deltaTime)
        {
        }

        public void OnFinish(HeroController hero, PerkConfig info)
        {
            // Clears the effect only if it is still OldFilm, so a different effect set later stays
            // on.
            if (EffectsManager.Instance.GameEffect == GamePostEffect.EffectType.OldFilm)
            {
                EffectsManager.Instance.GameEffect = GamePostEffect.EffectType.None;
            }

            GameManager.Instance.TimeScale /= timeScale;
        }
    }
}
