/*
 * Scene-wide entry point for perks. It owns one PerksController per player and forwards each call
 * to the controller at the hero's PlayerIndex, which therefore must be a valid index into
 * perksControllers. Unity's Update ticks every controller only while the paused flag is cleared by
 * Resume and the frame's delta time is nonzero. It also records which single player, if any,
 * currently holds the perk selection menu.
 */
using UnityEngine;

public class PerksManager : SceneSingletonBehaviour<PerksManager>
{
    [Header("Perks controllers for each player")]
    [SerializeField]
    private PerksController[] perksControllers = null;

    [Header("Dev")]
    [SerializeField, CustomAttributes.ReadOnly]
    private bool paused = true;

    /// <summary>
    /// -1 means nobody is choosing a perk. Only one player can hold the selection at a time.
    /// </summary>
    private int selectingPerkPlayerIndex = -1;

    //-------------------------------------------------------------------------
    protected override void Init()
    {
        // Each controller creates its HUD before Reset runs, because the controllers' Reset calls
        // into that HUD.
        foreach (var controller in perksControllers)
        {
            controller.Init();
        }
        Reset();
    }

    //-------------------------------------------------------------------------
    public int SelectingPerkPlayerIndex => selectingPerkPlayerIndex;

    //-------------------------------------------------------------------------
    public void Pause()
    {
        paused = true;
    }

    //-------------------------------------------------------------------------
    public void Resume()
    {
        paused = false;
    }

    //-------------------------------------------------------------------------
    public ModeType GameMode
    {
        // Write-only setter. Every controller gets the mode and rebuilds its pools from it.
        set
        {
            foreach (var controller in perksControllers)
            {
                controller.SetGameMode(value);
            }
        }
    }

    //-------------------------------------------------------------------------
    public void Reset()
    {
        foreach (var controller in perksControllers)
        {
            controller.Reset();
        }
        // A reset also releases any pending perk selection.
        selectingPerkPlayerIndex = -1;
    }

    //-------------------------------------------------------------------------
    public void RestorePerks()
    {
        foreach (var controller in perksControllers)
        {
            controller.RestorePerks();
        }
    }

    //-------------------------------------------------------------------------
    public PerksConfig Config => perksControllers[0].Config;


    //-------------------------------------------------------------------------
    public float GetDurationMultiplier(HeroController heroController)
    {
        return perksControllers[heroController.PlayerIndex].DurationMultiplier;
    }

    //-------------------------------------------------------------------------
    public void SetDurationMultiplier(HeroController heroController, float durationMultiplier)
    {
        perksControllers[heroController.PlayerIndex].DurationMultiplier = durationMultiplier;
    }

    //-------------------------------------------------------------------------
    public void UsePerk(HeroController heroController, PerkType type, bool removeAfterUse = true)
    {
        // Using a perk ends the selection only if this player held it; another player's selection
        // is left alone.
        if (selectingPerkPlayerIndex == heroController.PlayerIndex)
        {
            selectingPerkPlayerIndex = -1;
        }
        // removeAfterUse defaults to true, so a chosen perk leaves this player's supported pool.
        perksControllers[heroController.PlayerIndex].UsePerk(heroController, type, removeAfterUse);
    }

    //-------------------------------------------------------------------------
    public void UseRandomPerk(HeroController heroController)
    {
        perksControllers[heroController.PlayerIndex].UseRandomPerk(heroController);
    }

    //-------------------------------------------------------------------------
    public void FillArrayOfSupportedPerks(HeroController heroController, ref PerkConfig[] arrayToFill)
    {
        perksControllers[heroController.PlayerIndex].FillArrayOfSupportedPerks(ref arrayToFill);
    }

    //-------------------------------------------------------------------------
    public void FillArrayOfRandomPerks(HeroController heroController, ref PerkConfig[] arrayToFill)
    {
        perksControllers[heroController.PlayerIndex].FillArrayOfRandomPerks(ref arrayToFill);
    }

    //-------------------------------------------------------------------------
    public void FinishActivePerks(HeroController heroController, PerkClassType type)
    {
        perksControllers[heroController.PlayerIndex].FinishActivePerks(type);
    }

    //-------------------------------------------------------------------------
    public void FinishActivePerks(HeroController heroController, PerkType type)
    {
        perksControllers[heroController.PlayerIndex].FinishActivePerks(type);
    }

    //-------------------------------------------------------------------------
    public IPerkHandler GetActivePerkHandler(HeroController heroController, PerkClassType type)
    {
        return perksControllers[heroController.PlayerIndex].GetActivePerkHandler(type);
    }

    //-------------------------------------------------------------------------
    public IPerkHandler GetActivePerkHandler(HeroController heroController, PerkType type)
    {
        return perksControllers[heroController.PlayerIndex].GetActivePerkHandler(type);
    }

    //-------------------------------------------------------------------------
    public void SelectPerk(HeroController heroController)
    {
        // First come, first served: while another player is selecting, the call does nothing and
        // the menu is not shown again.
        if (selectingPerkPlayerIndex < 0)
        {
            selectingPerkPlayerIndex = heroController.PlayerIndex;
            SceneSingletonBehaviour<MenuManager>.Instance.Show(MenuType.Perks);
        }
    }

    //-------------------------------------------------------------------------
    public void ForceReleaseAll(HeroController heroController)
    {
        perksControllers[heroController.PlayerIndex].ForceReleaseAll();
    }

    //-------------------------------------------------------------------------
    private void Update()
    {
        float deltaTime = Time.deltaTime;
        // With a delta time of 0, as when Time.timeScale is 0, perks are not ticked, so frozen
        // time does not use up their durations.
        if (!paused && (deltaTime != 0.0f))
        {
            foreach (var controller in perksControllers)
            {
                controller.Update(deltaTime);
            }
        }
    }
}
