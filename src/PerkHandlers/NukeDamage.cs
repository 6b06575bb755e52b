/*
 * Deals 1000 damage once to CollisionLayer.Zombies within radius 15 of the hero, from the hero
 * layer. It then shows an explosion effect there and plays the config's clip if it has one.
 * AirStrike and Scarebomb target AllZombies instead.
 */
using UnityEngine;

namespace PerkHandlers
{
    public class NukeDamage : IPerkHandler
    {
        private const float explosionRadius = 15f;
        private const float damage = 1000f;

        public bool IsActive => true;

        public void OnStart(HeroController hero, PerkConfig info)
        {
            // Kept as a 3D position for the effect and the sound; only the damage call receives it
            // through MathTools.XZ.
            var position = hero.transform.localPosition;
            VELTENOR.Entities.Tools.MakeDamage(CollisionLayer.Heroes, CollisionLayer.Zombies,
                MathTools.XZ(position), explosionRadius, damage);

            SceneSingletonBehaviour<EffectsManager>.Instance
                .InstantiateEffect(EffectType.Explosion01).transform.position = position;

            if (info is AudioClipPerkConfig audio)
            {
                SceneSingletonBehaviour<AudioManager>.Instance.PlaySoundAtPoint(audio.AudioClip, position);
            }
        }

        public void OnUpdate(HeroController hero, PerkConfig info, float deltaTime)
        {}

        public void OnFinish(HeroController hero, PerkConfig info)
        {}
    }
}
