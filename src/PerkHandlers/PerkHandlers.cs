/*
 * Perk handlers that each apply one effect when a perk starts and undo it when it finishes,
 * through IPerkHandler's OnStart, OnUpdate and OnFinish, which receive the hero and its
 * PerkConfig. Many handlers set a flag, chance or multiplier on the HeroController; others act on
 * scene singletons such as HeroesManager, TdManager, ZombiesManager, EffectsManager, AudioManager
 * and GameStatisticManager. The weapon handlers remember the weapon type each owner held before
 * the swap, and restore it on finish only if the timed weapon they gave is still equipped. Only
 * Freezer does work in OnUpdate. IsActive is computed by the two hero weapon handlers, fixed false
 * for GrimDeal and fixed true for the rest.
 */
using UnityEngine;

namespace PerkHandlers
{
    /// <summary>
    /// Swaps one owner's weapon to a fixed type for the perk's duration and puts the previous type
    /// back afterwards.
    /// </summary>
    public class WeaponTimed : IPerkHandler, IWeaponTimed
    {
        /// <summary>
        /// Weapon type given out while the perk runs; set once in the constructor.
        /// </summary>
        private WeaponType type;
        /// <summary>
        /// Type held before OnStart; WeaponType.None when the owner had no weapon, and in that case
        /// None is what OnFinish restores.
        /// </summary>
        private WeaponType oldType;

        /// <summary>
        /// Assigned by OnStart from the hero; IsActive and OnFinish read it, so use them only after
        /// OnStart has run or after this property is set.
        /// </summary>
        public IWeaponOwner WeaponOwner { get; set; }

        /// <summary>
        /// True only while the owner still holds a timed weapon of this type; if the owner switched
        /// weapons or the weapon is no longer timed, the perk counts as over.
        /// </summary>
        public bool IsActive { get => WeaponOwner.GetWeapon() != null && WeaponOwner.GetWeapon().Type == type && WeaponOwner.IsWeaponTimed; }

        public WeaponTimed(WeaponType type)
        {
            this.type = type;
            this.oldType = WeaponType.None;
        }

        public void OnStart(HeroController hero, PerkConfig info)
        {
            this.WeaponOwner = hero;
            // Capture the current type before SetWeapon replaces it; otherwise the restore would
            // re-apply the timed weapon itself.
            oldType = WeaponOwner.GetWeapon() != null ? WeaponOwner.GetWeapon().Type : WeaponType.None;
            // The second argument is true here and false on restore, and OnFinish checks
            // IsWeaponTimed before reverting.
            WeaponOwner.SetWeapon(type, true);
        }

        public void OnUpdate(HeroController hero, PerkConfig info, float deltaTime)
        {

        }

        public void OnFinish(HeroController hero, PerkConfig info)
        {
            // Restore only if the owner still carries this handler's timed weapon; a weapon picked
            // up meanwhile is left as it is.
            if (WeaponOwner.GetWeapon() != null && WeaponOwner.GetWeapon().Type == type && WeaponOwner.IsWeaponTimed)
                WeaponOwner.SetWeapon(oldType, false);
        }
    }

    /// <summary>
    /// Gives every other living hero who has a weapon the same timed weapon type, leaving the hero
    /// who triggered the perk unchanged.
    /// </summary>
    public class CoopWeaponTimed : IPerkHandler
    {
        private WeaponType type;
        /// <summary>
        /// Previous weapon type per player slot; WeaponType.None marks a slot this perk did not
        /// change, so IsActive and OnFinish skip it.
        /// </summary>
        private WeaponType[] oldWeaponsTypes = new WeaponType[HeroesManager.maxSupportedPlayerCount];

        public CoopWeaponTimed(WeaponType type)
        {
            this.type = type;
        }

        public bool IsActive
        {
            get
            {
                // Counts slots that OnStart swapped and that still hold the timed weapon; e.g.
                // with slots 1 and 2 swapped and slot 2 since switched to another weapon, the
                // count is 1 and the perk stays active.
                int timedHeroCount = 0;
                for (int i = 0; i < HeroesManager.maxSupportedPlayerCount; i++)
                {
                    var hero = SceneSingletonBehaviour<HeroesManager>.Instance.GetHero(i);
                    if (oldWeaponsTypes[i] != WeaponType.None && hero.GetWeapon() != null && hero.GetWeapon().Type == type && hero.IsWeaponTimed)
                        timedHeroCount++;
                }
                return timedHeroCount > 0;
            }
        }

        public void OnStart(HeroController hero, PerkConfig info)
        {
            for (int i = 0; i < HeroesManager.maxSupportedPlayerCount; i++)
            {
                // Every slot is reset first, so values from an earlier run cannot trigger a
                // restore later.
                oldWeaponsTypes[i] = WeaponType.None;
                var playerHero = SceneSingletonBehaviour<HeroesManager>.Instance.GetHero(i);
                // The triggering hero, dead heroes and heroes without a weapon are skipped, and
                // their slot stays None.
                if (playerHero != hero && playerHero.IsAlive && playerHero.GetWeapon() != null)
                {
                    oldWeaponsTypes[i] = playerHero.GetWeapon().Type;
                    playerHero.SetWeapon(type, true);
                }
            }
        }

        public void OnUpdate(HeroController hero, PerkConfig info, float deltaTime)
        {

        }

        public void OnFinish(HeroController hero, PerkConfig info)
        {
            for (int i = 0; i < HeroesManager.maxSupportedPlayerCount; i++)
            {
                var playerHero = SceneSingletonBehaviour<HeroesManager>.Instance.GetHero(i);
                // Per slot, restore only heroes this perk swapped who still carry its timed
                // weapon.
                if (oldWeaponsTypes[i] != WeaponType.None && playerHero.GetWeapon() != null && playerHero.GetWeapon().Type == type && playerHero.IsWeaponTimed)
                    playerHero.SetWeapon(oldWeaponsTypes[i], false);
            }
        }
    }

    /// <summary>
    /// Upgrades every turret alive at start to one timed weapon type and gives each its former type
    /// back when the perk ends.
    /// </summary>
    public class UpgradeTurretsWeaponTimed : IPerkHandler, IUpgradeTurretWeaponTimed
    {
        /// <summary>
        /// Pairs a turret with the weapon type it had before the upgrade.
        /// </summary>
        private class TurretWeapon
        {
            public TurretController turret;
            public WeaponType oldWeaponType;
        }

        private WeaponType upgradeWeaponType;
        /// <summary>
        /// Filled by OnStart and emptied by OnFinish; RemoveTurret drops entries so those turrets
        /// are not restored.
        /// </summary>
        private System.Collections.Generic.List<TurretWeapon> turretsWeapons = new System.Collections.Generic.List<TurretWeapon>();

        public UpgradeTurretsWeaponTimed(WeaponType type)
        {
            this.upgradeWeaponType = type;
        }

        public bool IsActive { get => true; }

        public void OnStart(HeroController hero, PerkConfig info)
        {
            // Only turrets alive at this moment are upgraded and recorded; turrets added later
            // keep their own weapon.
            foreach (var turret in SceneSingletonBehaviour<TdManager>.Instance.AliveTurrets)
            {
                // The old type is recorded before SetWeapon overwrites it; None is stored for a
                // turret without a weapon.
                turretsWeapons.Add(new TurretWeapon()
                {
                    turret = turret,
                    oldWeaponType = turret.GetWeapon() != null ? turret.GetWeapon().Type : WeaponType.None
                });
                turret.SetWeapon(upgradeWeaponType, true);
            }
        }

        public void OnUpdate(HeroController hero, PerkConfig info, float deltaTime)
        {

        }

        public void OnFinish(HeroController hero, PerkConfig info)
        {
            // Restores every recorded turret, then clears the list so a later OnStart begins
            // empty.
            for (int i = turretsWeapons.Count - 1; i >= 0; --i)
            {
                turretsWeapons[i].turret.SetWeapon(turretsWeapons[i].oldWeaponType, false);
            }
            turretsWeapons.Clear();
        }

        public void RemoveTurret(IWeaponOwner weaponOwner)
        {
            // Walks backwards so RemoveAt does not shift entries that are still to be checked.
            for (int i = turretsWeapons.Count - 1; i >= 0; --i)
            {
                // Casting both sides to object compares references, so only the identical turret
                // matches and no overloaded == operator is used.
                if ((object)weaponOwner == (object)turretsWeapons[i].turret)
                    turretsWeapons.RemoveAt(i);
            }
        }
    }

    /// <summary>
    /// Switches the global post effect on EffectsManager for the perk's duration.
    /// </summary>
    public class GameEffect : IPerkHandler
    {
        GamePostEffect.EffectType effectType;

        public GameEffect(GamePostEffect.EffectType effectType)
        {
            this.effectType = effectType;
        }

        public bool IsActive { get => true; }

        public void OnStart(HeroController hero, PerkConfig info)
        {
            SceneSingletonBehaviour<EffectsManager>.Instance.GameEffect = effectType;
        }

        public void OnUpdate(HeroController hero, PerkConfig info, float deltaTime)
        {

        }

        public void OnFinish(HeroController hero, PerkConfig info)
        {
            // Clears the effect only if it is still this handler's; if another effect was set
            // since, that one is kept.
            if (SceneSingletonBehaviour<EffectsManager>.Instance.GameEffect == effectType)
                SceneSingletonBehaviour<EffectsManager>.Instance.GameEffect = GamePostEffect.EffectType.None;
        }
    }

    /// <summary>
    /// Halves the hero's reload time multiplier on start and doubles it on finish; since both steps
    /// multiply, overlapping handlers stack, e.g. 1.0 to 0.5 to 0.25 with two active and back to
    /// 1.0 once both finish.
    /// </summary>
    public class FastLoader : IPerkHandler
    {
        public bool IsActive { get => true; }

        public void OnStart(HeroController hero, PerkConfig info)
        {
            hero.ReloadingTimeMultiplier *= 0.5f;
        }

        public void OnUpdate(HeroController hero, PerkConfig info, float deltaTime)
        {

        }

        public void OnFinish(HeroController hero, PerkConfig info)
        {
            hero.ReloadingTimeMultiplier *= 2.0f;
        }
    }

    public class FatalLottery : IPerkHandler
    {
        public bool IsActive { get => true; }

        public void OnStart(HeroController hero, PerkConfig info)
        {
            // Random.value lies in [0, 1], so this is close to an even chance: below 0.5 the hero
            // is killed, otherwise a fixed 100000 XP is added; nothing is undone on finish.
            if (Random.value < 0.5f)
            {
                hero.Kill();
            }
            else
            {
                var xpStateInfo = SceneSingletonBehaviour<GameStatisticManager>.Instance.XpStateInfo;
                xpStateInfo.AddXp(100000.0f, true);
            }
        }

        public void OnUpdate(HeroController hero, PerkConfig info, float deltaTime)
        {

        }

        public void OnFinish(HeroController hero, PerkConfig info)
        {

        }
    }

    public class ExtendedAmmobox : IPerkHandler
    {
        /// <summary>
        /// Multiplied in on start and divided out on finish, so the pair cancels: 1.0 becomes 1.2
        /// and returns to 1.0.
        /// </summary>
        const float magazineMultiplier = 1.2f;

        public bool IsActive { get => true; }

        public void OnStart(HeroController hero, PerkConfig info)
        {
            hero.MagazineSizeMultiplier *= magazineMultiplier;
        }

        public void OnUpdate(HeroController hero, PerkConfig info, float deltaTime)
        {

        }

        public void OnFinish(HeroController hero, PerkConfig info)
        {
            hero.MagazineSizeMultiplier /= magazineMultiplier;
        }
    }

    public class AnxiousLoader : IPerkHandler
    {
        public bool IsActive { get => true; }

        public void OnStart(HeroController hero, PerkConfig info)
        {
            hero.ReloadingBoost = true;
        }

        public void OnUpdate(HeroController hero, PerkConfig info, float deltaTime)
        {

        }

        public void OnFinish(HeroController hero, PerkConfig info)
        {
            // Written false outright rather than restored from a saved value.
            hero.ReloadingBoost = false;
        }
    }

    public class FinalRevenge : IPerkHandler
    {
        public bool IsActive { get => true; }

        public void OnStart(HeroController hero, PerkConfig info)
        {
            hero.DeathExplosion = true;
        }

        public void OnUpdate(HeroController hero, PerkConfig info, float deltaTime)
        {

        }

        public void OnFinish(HeroController hero, PerkConfig info)
        {
            // FinalRevenge and BurningPhoenix both set DeathExplosion, so finishing either one
            // writes false even while the other is running.
            hero.DeathExplosion = false;
        }
    }

    public class GrimDeal : IPerkHandler
    {
        /// <summary>
        /// Reported inactive at all times; the whole effect happens in OnStart.
        /// </summary>
        public bool IsActive { get => false; }

        public void OnStart(HeroController hero, PerkConfig info)
        {
            var xpStateInfo = SceneSingletonBehaviour<GameStatisticManager>.Instance.XpStateInfo;
            // Adds 18% of the current XP before the hero is killed, e.g. 1000 XP gains 180.
            xpStateInfo.AddXp(xpStateInfo.Xp * 0.18f, true);
            hero.Kill();
        }

        public void OnUpdate(HeroController hero, PerkConfig info, float deltaTime)
        {

        }

        public void OnFinish(HeroController hero, PerkConfig info)
        {

        }
    }

    public class Dodger : IPerkHandler
    {
        public bool IsActive { get => true; }

        public void OnStart(HeroController hero, PerkConfig info)
        {
            // An absolute chance, so OnFinish resets it to 0 whatever it was before; Ninja instead
            // saves and restores the earlier value.
            hero.DodgeChance = 0.5f;
        }

        public void OnUpdate(HeroController hero, PerkConfig info, float deltaTime)
        {

        }

        public void OnFinish(HeroController hero, PerkConfig info)
        {
            hero.DodgeChance = 0;
        }
    }

    public class Highlander : IPerkHandler
    {
        public bool IsActive { get => true; }

        public void OnStart(HeroController hero, PerkConfig info)
        {
            // Set to a fixed value here and zeroed on finish.
            hero.PerAttackDeathChance = 0.1f;
        }

        public void OnUpdate(HeroController hero, PerkConfig info, float deltaTime)
        {

        }

        public void OnFinish(HeroController hero, PerkConfig info)
        {
            hero.PerAttackDeathChance = 0;
        }
    }

    public class Ninja : IPerkHandler
    {
        /// <summary>
        /// DodgeChance as it was before OnStart, so OnFinish returns to it instead of zero.
        /// </summary>
        float oldDodgeChance;

        public bool IsActive { get => true; }

        public void OnStart(HeroController hero, PerkConfig info)
        {
            // The speed multiplier is keyed by the perk's TypeName, and OnFinish sets that same
            // key back to 1.0.
            hero.SetSpeedMultiplier(info.TypeName, 1.4f);
            oldDodgeChance = hero.DodgeChance;
            hero.DodgeChance = 0.9f;
        }

        public void OnUpdate(HeroController hero, PerkConfig info, float deltaTime)
        {

        }

        public void OnFinish(HeroController hero, PerkConfig info)
        {
            hero.DodgeChance = oldDodgeChance;
            hero.SetSpeedMultiplier(info.TypeName, 1.0f);
        }
    }

    public class Regeneration : IPerkHandler
    {
        public bool IsActive { get => true; }

        public void OnStart(HeroController hero, PerkConfig info)
        {
            // A fixed regeneration rate, reset to 0 on finish.
            hero.HpRegen = 1.2f;
        }

        public void OnUpdate(HeroController hero, PerkConfig info, float deltaTime)
        {

        }

        public void OnFinish(HeroController hero, PerkConfig info)
        {
            hero.HpRegen = 0;
        }
    }

    public class HotTempered : IPerkHandler
    {
        public bool IsActive { get => true; }

        public void OnStart(HeroController hero, PerkConfig info)
        {
            // The flag lives on the scene's ZombiesManager, not on the hero passed in.
            SceneSingletonBehaviour<ZombiesManager>.Instance.HotTemperedDamage = true;
        }

        public void OnUpdate(HeroController hero, PerkConfig info, float deltaTime)
        {
        }

        public void OnFinish(HeroController hero, PerkConfig info)
        {
            SceneSingletonBehaviour<ZombiesManager>.Instance.HotTemperedDamage = false;
        }
    }

    public class Unstoppable : IPerkHandler
    {
        public bool IsActive { get => true; }

        public void OnStart(HeroController hero, PerkConfig info)
        {
            hero.Noclip = true;
        }

        public void OnUpdate(HeroController hero, PerkConfig info, float deltaTime)
        {

        }

        public void OnFinish(HeroController hero, PerkConfig info)
        {
            hero.Noclip = false;
        }
    }

    public class Untouchable : IPerkHandler
    {
        public bool IsActive { get => true; }

        public void OnStart(HeroController hero, PerkConfig info)
        {
            // Set on start and cleared on finish, with no saved previous value.
            hero.Untouchable = true;
        }

        public void OnUpdate(HeroController hero, PerkConfig info, float deltaTime)
        {

        }

        public void OnFinish(HeroController hero, PerkConfig info)
        {
            hero.Untouchable = false;
        }
    }

    public class TheEnd : IPerkHandler
    {
        public bool IsActive { get => true; }

        public void OnStart(HeroController hero, PerkConfig info)
        {
            var xpStateInfo = SceneSingletonBehaviour<GameStatisticManager>.Instance.XpStateInfo;
            // A fixed 500000 XP is added before the kill, in the same order as GrimDeal.
            xpStateInfo.AddXp(500000.0f, true);
            hero.Kill();
        }

        public void OnUpdate(HeroController hero, PerkConfig info, float deltaTime)
        {

        }

        public void OnFinish(HeroController hero, PerkConfig info)
        {

        }
    }

    public class DeadlyTouch : IPerkHandler
    {
        public bool IsActive { get => true; }

        public void OnStart(HeroController hero, PerkConfig info)
        {
            // Any StandingGun perk of this hero is finished first, before the skin and music
            // change.
            SceneSingletonBehaviour<PerksManager>.Instance.FinishActivePerks(hero, PerkType.StandingGun);
            hero.Skin = HeroSkinType.Deadly;
            hero.DeadlyTouch = true;
            // Channel 0 is paused, and channel 1 plays the perk's clip only when the config is an
            // AudioClipPerkConfig; OnFinish stops channel 1 and resumes channel 0 in either case.
            SceneSingletonBehaviour<AudioManager>.Instance.PauseMusic(0);
            if (info is AudioClipPerkConfig)
                SceneSingletonBehaviour<AudioManager>.Instance.PlayMusic(1, (info as AudioClipPerkConfig).AudioClip, 0f, true);
        }

        public void OnUpdate(HeroController hero, PerkConfig info, float deltaTime)
        {

        }

        public void OnFinish(HeroController hero, PerkConfig info)
        {
            // The skin goes back to Base, not to whatever skin the hero wore before.
            hero.Skin = HeroSkinType.Base;
            hero.DeadlyTouch = false;
            SceneSingletonBehaviour<AudioManager>.Instance.StopMusic(1);
            SceneSingletonBehaviour<AudioManager>.Instance.ResumeMusic(0);
        }
    }

    public class BurningPhoenix : IPerkHandler
    {
        public bool IsActive { get => true; }

        public void OnStart(HeroController hero, PerkConfig info)
        {
            hero.DeathExplosion = true;
            hero.Revive = true;
            // ForceReleaseAll is called only after both flags are set.
            SceneSingletonBehaviour<PerksManager>.Instance.ForceReleaseAll(hero);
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

    public class SwordMaster : IPerkHandler
    {
        public bool IsActive { get => true; }

        public void OnStart(HeroController hero, PerkConfig info)
        {
            hero.MeleeDamageMultiplier = 2.0f;
        }

        public void OnUpdate(HeroController hero, PerkConfig info, float deltaTime)
        {

        }

        public void OnFinish(HeroController hero, PerkConfig info)
        {
            // Reset to 1.0 rather than to a saved value.
            hero.MeleeDamageMultiplier = 1.0f;
        }
    }

    public class Freezer : IPerkHandler
    {
        public bool IsActive { get => true; }

        public void OnStart(HeroController hero, PerkConfig info)
        {
            var zombiesManager = SceneSingletonBehaviour<ZombiesManager>.Instance;
            zombiesManager.SetFreezings(0.5f, 0.0f);
        }

        public void OnUpdate(HeroController hero, PerkConfig info, float deltaTime)
        {
            var zombiesManager = SceneSingletonBehaviour<ZombiesManager>.Instance;
            // Re-applied on every update with the same arguments as OnStart, so any change made to
            // these values between updates is overwritten while the perk runs.
            zombiesManager.SetFreezings(0.5f, 0.0f);
        }

        public void OnFinish(HeroController hero, PerkConfig info)
        {
            var zombiesManager = SceneSingletonBehaviour<ZombiesManager>.Instance;
            // Finish passes 1.0 as the second argument where start and update pass 0.0.
            zombiesManager.SetFreezings(0.5f, 1.0f);
        }
    }
}
