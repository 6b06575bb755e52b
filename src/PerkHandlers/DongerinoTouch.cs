/*
 * Perk that ends the hero's active StandingGun perks, gives it the DeadlyBigBoss skin with
 * DeadlyTouch on, and swaps the music. Finish restores the base skin, turns DeadlyTouch off, stops
 * music 1 and resumes music 0.
 */
using UnityEngine;

namespace PerkHandlers
{
    public class DongerinoTouch : IPerkHandler
    {
        public bool IsActive => true;

        public void OnStart(HeroController hero, PerkConfig info)
        {
            PerksManager.Instance.FinishActivePerks(hero, PerkType.StandingGun);
            hero.Skin = HeroSkinType.DeadlyBigBoss;
            hero.DeadlyTouch = true;
            AudioManager.Instance.PauseMusic(0);
            // The clip plays only when the config is an AudioClipPerkConfig; otherwise only the
            // pause of music 0 happens.
            if (info is AudioClipPerkConfig)
            {
                AudioManager.Instance.PlayMusic(1, (info as AudioClipPerkConfig).AudioClip, 0f, true);
            }
        }

        public void OnUpdate(HeroController hero, PerkConfig info, float deltaTime)
        {
        }

        public void OnFinish(HeroController hero, PerkConfig info)
        {
            hero.Skin = HeroSkinType.Base;
            hero.DeadlyTouch = false;
            AudioManager.Instance.StopMusic(1);
            AudioManager.Instance.ResumeMusic(0);
        }
    }
}
