/*
 * Spawns a doppelganger of the hero for the perk's span and removes it at the end. OnStart keeps
 * the controller that HeroesManager returns. It plays an entry effect at the doppelganger's
 * position and, when the config carries an audio clip, a sound there. OnFinish plays the exit
 * effect where the doppelganger is at that moment, then hands it to DestroyDoppelganger.
 */
namespace PerkHandlers
{
    public class Doppelganger : IPerkHandler
    {
        /// <summary>
        /// Set in OnStart and read in OnFinish, so OnFinish depends on OnStart having run on this
        /// same instance.
        /// </summary>
        private DoppelgangerController doppelganger = default;

        public bool IsActive => true;

        public void OnStart(HeroController hero, PerkConfig info)
        {
            doppelganger = SceneSingletonBehaviour<HeroesManager>.Instance.InstantiateDoppelganger(hero);
            SceneSingletonBehaviour<EffectsManager>.Instance
                .InstantiateEffect(EffectType.DoppelgangerIn).transform.localPosition = doppelganger.transform.localPosition;

            if (info is AudioClipPerkConfig audio)
            {
                SceneSingletonBehaviour<AudioManager>.Instance
                    .PlaySoundAtPoint(audio.AudioClip, doppelganger.transform.localPosition);
            }
        }

        public void OnUpdate(HeroController hero, PerkConfig info, float deltaTime)
        {}

        public void OnFinish(HeroController hero, PerkConfig info)
        {
            SceneSingletonBehaviour<EffectsManager>.Instance
                .InstantiateEffect(EffectType.DoppelgangerOut).transform.localPosition =
                doppelganger.transform.localPosition;

            // Destroyed last, so its position is read for the exit effect while it still exists.
            SceneSingletonBehaviour<HeroesManager>.Instance.DestroyDoppelganger(doppelganger);
        }
    }
}
