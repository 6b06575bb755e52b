/*
 * Places a scare bomb for the hero when the perk starts and detonates it when the perk finishes.
 * OnStart keeps the controller returned by HeroesManager and plays the config's clip at the bomb's
 * position. OnFinish deals 300 damage to all zombies within radius 8 of where the bomb is then. It
 * also shows an explosion and a shake there and destroys the bomb.
 */
using UnityEngine;

namespace PerkHandlers
{
    public class Scarebomb : IPerkHandler
    {
        private const float explosionRadius = 8;
        private const float explosionDamage = 300;

        /// <summary>
        /// Set in OnStart and used in OnFinish, so OnFinish depends on OnStart having run on this
        /// same instance.
        /// </summary>
        private ScareBombController scareBomb = default;

        public bool IsActive => true;

        public void OnStart(HeroController hero, PerkConfig info)
        {
            scareBomb = SceneSingletonBehaviour<HeroesManager>.Instance.InstantiateScareBomb(hero);
            if (info is AudioClipPerkConfig audio)
            {
                SceneSingletonBehaviour<AudioManager>.Instance.PlaySoundAtPoint(audio.AudioClip,
                    scareBomb.transform.localPosition);
            }
        }

        public void OnUpdate(HeroController hero, PerkConfig info, float deltaTime)
        {}

        public void OnFinish(HeroController hero, PerkConfig info)
        {
            // Read at finish, before DestroyScareBomb releases the bomb, so the blast happens
            // wherever the bomb is at that moment.
            var position = scareBomb.transform.localPosition;

            VELTENOR.Entities.Tools.MakeDamage(CollisionLayer.Heroes, CollisionLayer.AllZombies,
                MathTools.XZ(position), explosionRadius, explosionDamage);
            SceneSingletonBehaviour<EffectsManager>.Instance.InstantiateEffect(EffectType.Explosion01)
                .transform.position = position;
            SceneSingletonBehaviour<EffectsManager>.Instance.AddShakeEffect(position);
            SceneSingletonBehaviour<HeroesManager>.Instance.DestroyScareBomb(scareBomb);
        }
    }
}
