/*
 * Runs a hero that mirrors another hero. Assigning a source makes it use that hero's state and
 * weapon type, and clearing the source restores the state captured in Init, so Init has to run
 * before a source is set. Each UpdateState copies aim, weapon type, skin and the melee or reload
 * action from the source before the base update runs. PrepareToStart reserves a hex area sized
 * from the config radius and PrepareToFinish releases it, so the two calls must come in pairs.
 */
using VELTENOR;
using VELTENOR.Entities;
using UnityEngine;

public sealed class DoppelgangerController : HeroController
{
    private HeroController sourcePlayerHeroController;

    private HeroStateInfo defaultHeroState;

    private WeaponStateInfo defaultWeaponStateInfo;

    private HexUsedArea usedArea;

    public HeroController SourcePlayerHeroController
    {
        get
        {
            return sourcePlayerHeroController;
        }
        set
        {
            sourcePlayerHeroController = value;
            if (value != null)
            {
                // HeroStateInfo is a class, so this shares the source's instance: hp, perk flags
                // or speed multipliers changed on either hero are seen by both.
                heroStateInfo = sourcePlayerHeroController.HeroStateInfo;
                weaponStateInfo = sourcePlayerHeroController.WeaponStateInfo;
                SetWeapon(sourcePlayerHeroController.GetWeapon().Type, timed: false);
            }
            else
            {
                // Restores the values captured in Init; if Init had not run yet, these fields are
                // still null.
                heroStateInfo = defaultHeroState;
                weaponStateInfo = defaultWeaponStateInfo;
            }
        }
    }

    public override ZombieTargetPriority Priority => ZombieTargetPriority.Invisible;

    public override void Init()
    {
        base.Init();
        defaultHeroState = heroStateInfo;
        defaultWeaponStateInfo = weaponStateInfo;
    }

    public override void PrepareToStart(Vector2 position)
    {
        base.PrepareToStart(position);
        // The radius is rounded up to whole hexes, e.g. 1.2 gives 2; the returned handle is kept
        // so PrepareToFinish can remove the same area.
        usedArea = SceneSingletonBehaviour<HexManager>.Instance.AddUsedArea(position, (uint)Mathf.CeilToInt(config.Radius));
    }

    public override void PrepareToFinish()
    {
        base.PrepareToFinish();
        SceneSingletonBehaviour<HexManager>.Instance.RemoveUsedArea(usedArea);
        usedArea = null;
    }

    /// <summary>
    /// Left empty, so damage passed to this hero has no effect on it.
    /// </summary>
    public override void TakeDamage(ref DamageData damageData)
    {
    }

    public override void UpdateState(float deltaTime)
    {
        if (sourcePlayerHeroController)
        {
            if (sourcePlayerHeroController.AimDirection != default(Vector2))
            {
                AimDirection = sourcePlayerHeroController.AimDirection;
            }
            else if (AimDirection.sqrMagnitude > minAimDirectionSqrMagnitude)
            {
                AimDirection *= minAimDirectionSqrMagnitude;
            }
            if (sourcePlayerHeroController.GetWeapon().Type != GetWeapon().Type)
            {
                SetWeapon(sourcePlayerHeroController.GetWeapon().Type, timed: false);
            }
            if (Skin != sourcePlayerHeroController.Skin)
            {
                Skin = sourcePlayerHeroController.Skin;
            }
            // Only melee and reload are copied over; other action changes on the source are not
            // mirrored here.
            if (sourcePlayerHeroController.CurrentAction != CurrentAction && (sourcePlayerHeroController.CurrentAction == HeroAction.Melee || sourcePlayerHeroController.CurrentAction == HeroAction.Reload))
            {
                CurrentAction = sourcePlayerHeroController.CurrentAction;
            }
        }
        base.UpdateState(deltaTime);
    }
}
