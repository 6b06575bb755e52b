/*
 * Perk that revives fallen teammates. For each dead player hero other than the activator whose
 * Revive flag is not yet set, it sets the flag and plays a resurrect effect and sound at that
 * hero's position.
 */
using UnityEngine;

namespace PerkHandlers
{
    public class InstantRevive : IPerkHandler
    {
        public bool IsActive => true;

        public void OnStart(HeroController hero, PerkConfig info)
        {
            foreach (var heroController in HeroesManager.Instance.DeadPlayerHeroes)
            {
                // Skipping heroes that are already flagged keeps the effect and sound from playing
                // a second time for the same hero.
                if (!heroController.Revive && hero != heroController)
                {
                    heroController.Revive = true;
                    var position = heroController.transform.localPosition;
                    var effect = EffectsManager.Instance.InstantiateEffect(EffectType.ResurrectFinished);
                    effect.transform.position = position;
                    AudioManager.Instance.PlaySoundAtPoint(heroController.soundConfig.ResurrectAudioClip, position);
                }
            }
        }

        public void OnUpdate(HeroController hero, PerkConfig info, float deltaTime)
        {
        }

        public void OnFinish(HeroController hero, PerkConfig info)
        {
        }
    }
}
