/*
 * Game event built with a post effect type: start makes it the current game effect, and finish
 * clears it.
 */
using UnityEngine;

namespace GameEventsHandlers
{
    public class GameEffect : IGameEventHandler
    {
        /// <summary>
        /// Set once by the constructor, so one instance always applies the same effect.
        /// </summary>
        private GamePostEffect.EffectType effectType;

        public GameEffect(GamePostEffect.EffectType effectType)
        {
            this.effectType = effectType;
        }

        public void OnStart(GameEventConfig info)
        {
            EffectsManager.Instance.GameEffect = effectType;
        }

        public void OnUpdate(GameEventConfig info, float deltaTime)
        {
        }

        public void OnFinish(GameEventConfig info)
        {
            // Clears the effect only if it is still this one, so an effect another handler set in
            // the meantime stays on.
            if (EffectsManager.Instance.GameEffect == effectType)
            {
                EffectsManager.Instance.GameEffect = GamePostEffect.EffectType.None;
            }
        }
    }
}
