/*
 * Perk that gives the hero a death explosion and a revive. On each later death, it adds a randomly
 * picked boss wave by name through AddWaveToBeginWithName, unless BossSpawning is already set.
 * Finish clears the explosion and revive flags.
 */
using UnityEngine;

namespace PerkHandlers
{
    public class BossBurningPhoenix : IPerkHandler
    {
        public bool IsActive => true;

        public void OnStart(HeroController hero, PerkConfig info)
        {
            hero.DeathExplosion = true;
            hero.Revive = true;
            hero.OnDead += () =>
            {
                if (!ZombiesWavesManager.Instance.BossSpawning)
                {
                    // Random.value lies in 0..1, so the bands pick Donger about 60% of the time,
                    // Rhino 20%, Dinosaur 15% and FlyingBoss 5%; e.g. 0.85 falls between 0.8 and
                    // 0.95 and picks Dinosaur.
                    var randomBoss = UnityEngine.Random.value;
                    if (randomBoss < 0.6f)
                    {
                        ZombiesWavesManager.Instance.AddWaveToBeginWithName("Donger");
                    }
                    else if (randomBoss < 0.8f)
                    {
                        ZombiesWavesManager.Instance.AddWaveToBeginWithName("Rhino");
                    }
                    else if (randomBoss < 0.95f)
                    {
                        ZombiesWavesManager.Instance.AddWaveToBeginWithName("Dinosaur");
                    }
                    else
                    {
                        ZombiesWavesManager.Instance.AddWaveToBeginWithName("FlyingBoss");
                    }
                }
            };
        }

        public void OnUpdate(HeroController hero, PerkConfig info, float deltaTime)
        {
        }

        public void OnFinish(HeroController hero, PerkConfig info)
        {
            hero.DeathExplosion = false;
            hero.Revive = false;
        }
    }
}
