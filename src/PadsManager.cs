/*
 * Singleton that plays vibration patterns on game pads and, for the area-wide events, also on the
 * TiltFive wands of living player heroes. Each named method uses fixed values: the area-wide ones
 * reach every pad, and the indexed ones reach only the given pad. Init falls back to an empty pad
 * service with 0 pads when none is set, and Update ticks the service each frame.
 */
using UnityEngine;

public sealed class PadsManager : AutoSingletonBehaviour<PadsManager>
{
    public IPadsService Service { get; private set; }

    public void VibrateCarExplosion()
    {
        for (int i = 0; i < Service.PadsCount; ++i)
            Service.Pad(i)?.Vibrate(0.2f, 0.7f);

        foreach (HeroController hero in SceneSingletonBehaviour<HeroesManager>.Instance.AlivePlayerHeroes)
            TiltFive.Wand.TrySendImpulse(0.2f, 0.7f, (TiltFive.PlayerIndex)hero.PlayerIndex+1);
    }

    public void VibrateBarrelExplosion()
    {
        for (int i = 0; i < Service.PadsCount; ++i)
            Service.Pad(i)?.Vibrate(0.2f, 0.5f);

        foreach (HeroController hero in SceneSingletonBehaviour<HeroesManager>.Instance.AlivePlayerHeroes)
            TiltFive.Wand.TrySendImpulse(0.2f, 0.5f, (TiltFive.PlayerIndex)hero.PlayerIndex+1);
    }

    public void VibrateBigBossScream()
    {
        for (int i = 0; i < Service.PadsCount; ++i)
            Service.Pad(i)?.Vibrate(0.1f, 1.0f);

        foreach (HeroController hero in SceneSingletonBehaviour<HeroesManager>.Instance.AlivePlayerHeroes)
            TiltFive.Wand.TrySendImpulse(0.1f, 1.0f, (TiltFive.PlayerIndex)hero.PlayerIndex + 1);
    }

    public void VibrateBigBossAttack()
    {
        for (int i = 0; i < Service.PadsCount; ++i)
            Service.Pad(i)?.Vibrate(0.05f, 0.4f);

        foreach (HeroController hero in SceneSingletonBehaviour<HeroesManager>.Instance.AlivePlayerHeroes)
            TiltFive.Wand.TrySendImpulse(0.2f, 0.4f, (TiltFive.PlayerIndex)hero.PlayerIndex + 1);
    }

    public void VibrateReloadFinished(int index)
    {
        // A null Pad result for the index makes this do nothing.
        Service.Pad(index)?.Vibrate(0.15f, 0.1f);
    }

    public void VibrateReceiveDamage(int index)
    {
        Service.Pad(index)?.Vibrate(0.25f, 0.85f);
    }

    public void VibrateBonusCollected(int index)
    {
        Service.Pad(index)?.Vibrate(0.05f, 0.3f);
    }

    public void VibrateResurrect(int index)
    {
        Service.Pad(index)?.Vibrate(0.2f, 1f);
    }

    protected override void Init()
    {
        if (Service == null)
            Service = new EmptyPadsService(0);
    }

    [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
    public static void InstantiateSingleton()
    {
        InstantiateAutoSingleton();
    }

    void Update()
    {
        Service.Update(Time.deltaTime);
    }
}
