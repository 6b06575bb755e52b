/*
 * Perk handler with empty callbacks. IsActive is always true, so an ActivePerk using it runs until
 * its duration runs out.
 */
using UnityEngine;

public class EmptyHandler : IPerkHandler
{
    public bool IsActive { get { return true; } }

    public void OnStart(HeroController hero, PerkConfig info)
    {
    }

    public void OnUpdate(HeroController hero, PerkConfig info, float deltaTime)
    {
    }

    public void OnFinish(HeroController hero, PerkConfig info)
    {
    }
}
