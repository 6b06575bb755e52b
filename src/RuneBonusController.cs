/*
 * On collection, builds three delegates for the rune type that apply the effect, remove it and
 * decide an early exit. They go with runeEffectDuration to the hero's
 * InvokeRepeatingWithDurationAndExitPredicate. It also plays the collecting sound and announces
 * the localized text before the base class hides the pickup.
 */
using System;
using CustomAttributes;
using UnityEngine;

public class RuneBonusController : BaseBonusController
{
    [Header("Rune config")]
    [SerializeField, EnumAsString(typeof(LocalizationKey), "GAME")]
    private string announcerTextId = "";

    [SerializeField]
    private AudioClip collectingAudioClip;

    [SerializeField]
    private float runeEffectDuration;

    [SerializeField]
    private float runeEffectValue;

    public override void Collect(HeroController hero)
    {
        Action applyEffect = null;
        Action removeEffect = null;
        Func<bool> exitPredicate = null;

        // The same name goes to the multiplier setters on apply and on removal, where the value
        // returns to 1.
        string bonusName = Enum.GetName(typeof(BonusType), Type);

        switch (Type)
        {
            case BonusType.RuneDoubleDamage:

                // Effect flags are set at once on collection and cleared only by the remove
                // delegates.
                hero.SetEffectActive(HeroEffectType.RuneDoubleDamage, true);

                applyEffect = () =>
                {
                    hero.SetRangedDamageMultiplier(bonusName, runeEffectValue);
                };

                removeEffect = () =>
                {
                    hero.SetEffectActive(HeroEffectType.RuneDoubleDamage, false);
                    hero.SetRangedDamageMultiplier(bonusName, 1);
                };

                exitPredicate = () => !hero.IsAlive;

                break;

            case BonusType.RuneHaste:

                hero.SetEffectActive(HeroEffectType.RuneHaste, true);

                applyEffect = () =>
                {
                    hero.SetSpeedMultiplier(bonusName, runeEffectValue);
                };

                removeEffect = () =>
                {
                    hero.SetEffectActive(HeroEffectType.RuneHaste, false);
                    hero.SetSpeedMultiplier(bonusName, 1);
                };

                exitPredicate = () => !hero.IsAlive;

                break;

            case BonusType.RuneInvisibility:

                hero.SetEffectActive(HeroEffectType.RuneInvisibility, true);

                applyEffect = () =>
                {
                    // Sets a flag on the zombies manager as a whole, not on this hero.
                    SceneSingletonBehaviour<ZombiesManager>.Instance.AbleSee = false;
                };

                removeEffect = () =>
                {
                    hero.SetEffectActive(HeroEffectType.RuneInvisibility, false);
                    SceneSingletonBehaviour<ZombiesManager>.Instance.AbleSee = true;
                };

                exitPredicate = () => !hero.IsAlive;

                break;

            case BonusType.RuneRegen:

                // Captured by the closures below; apply updates them after each heal, so the exit
                // check compares against the values right after the last heal.
                var lastHp = hero.Hp;
                var lastArmor = hero.Armor;

                hero.SetEffectActive(HeroEffectType.RuneRegen, true);

                applyEffect = () =>
                {
                    // Scaled by frame time: runeEffectValue 10 at 0.02 s per frame heals 0.2.
                    hero.Hp += runeEffectValue * Time.deltaTime;
                    lastHp = hero.Hp;
                    lastArmor = hero.Armor;
                };

                removeEffect = () =>
                {
                    hero.SetEffectActive(HeroEffectType.RuneRegen, false);
                };

                exitPredicate = () =>
                {
                    var hp = hero.Hp;
                    var armor = hero.Armor;

                    // The regen ends when the hero dies, loses hp or armor since the last heal, or
                    // hp reaches MaxHp plus MaxArmor.
                    bool isRegenComplete = hp >= hero.MaxHp + hero.MaxArmor;
                    bool isRegenDamaged = hp < lastHp;
                    bool isArmorDamaged = armor < lastArmor;
                    return !hero.IsAlive || isRegenDamaged || isArmorDamaged || isRegenComplete;
                };

                break;
            // An unknown type leaves all three delegates null, yet the sound, the announcement and
            // base Collect still run.
            default:
                Debug.LogError("Invalid type of Rune " + Type);
                break;
        }

        SceneSingletonBehaviour<AudioManager>.Instance.PlaySound(collectingAudioClip);
        SceneSingletonBehaviour<AnnouncerManager>.Instance.Add(AutoSingletonBehaviour<LocalizationManager>.Instance.Get(announcerTextId));
        hero.InvokeRepeatingWithDurationAndExitPredicate(applyEffect, removeEffect, exitPredicate, 0, 0, runeEffectDuration);

        base.Collect(hero);
    }
}
