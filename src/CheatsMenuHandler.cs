/*
 * Drives a debug cheats menu. Awake fills three lists with buttons: perks and game events sorted
 * by name, and zombie waves in config order. Each button's click calls back into a handler here
 * with the entry's type or name. Toggle handlers flip a flag on a manager and then call
 * UpdateTexts, so each label names the action the next click would take. Perks are applied only to
 * the heroes whose player bit is set in a mask stored in prefs, and OnPerkApplyType cycles that
 * mask.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System;
using System.Linq;

public class CheatsMenuHandler : MonoBehaviour
{
    /// <summary>
    /// Each bit is tested as 1 &lt;&lt; PlayerIndex in OnUsePerk, so the first member matches
    /// player index 0 and the second matches index 1; Both (value 3) matches either.
    /// </summary>
    [Flags]
    public enum PerkApplyType
    {
        None = 0,
        Alex = 1 << 0,
        Claire = 1 << 1,
        Both = Alex | Claire,
    }

    /// <summary>
    /// Prefs key for the PerkApplyType mask; every read falls back to Both when the key is missing.
    /// </summary>
    private const string CheatsPerkApplyTypePrefName = "Cheats_Perk_Apply_Type";

    [Header("Text instances"), Header("Base"), SerializeField]
    private TextMeshProUGUI fpsText = null;
    [SerializeField]
    private TextMeshProUGUI godText = null;
    [SerializeField]
    private TextMeshProUGUI performanceModeText = null;
    [SerializeField]
    private TextMeshProUGUI performanceInfoText = null;
    [Header("Perks"), SerializeField]
    private Button cheatPerkButtonPrefab = null;
    [SerializeField]
    private Transform perksContent = null;
    [SerializeField]
    private TextMeshProUGUI perkApplyTypeText = null;
    [Header("Event"), SerializeField]
    private Button cheatEventButtonPrefab = null;
    [SerializeField]
    private Transform eventContent = null;
    [Header("Zombies waves"), SerializeField]
    private ZombiesWavesConfig waveConfig = null;
    [SerializeField]
    private Button cheatWaveButtonPrefab = null;
    [SerializeField]
    private Transform waveContent = null;

    private void Awake()
    {
        // Sorting a copy leaves the manager's own Perks array in its original order.
        var copy = new PerkConfig[SceneSingletonBehaviour<PerksManager>.Instance.Config.Perks.Length];
        Array.Copy(SceneSingletonBehaviour<PerksManager>.Instance.Config.Perks, copy, copy.Length);
        // The null-conditionals let null entries be compared, and string.Compare orders a null
        // name before any string, so null perks sort first and are then skipped by the check
        // below.
        Array.Sort(copy, (x,y) => string.Compare(x?.TypeName, y?.TypeName));
        foreach (var perkInfo in copy)
        {
            if (perkInfo != null)
            {
                var b = Instantiate(cheatPerkButtonPrefab, perksContent, false);
                // The foreach variable is fresh on each iteration, so every button's lambda keeps
                // its own perk.
                b.onClick.AddListener(() => OnUsePerk((int)perkInfo.Type));
                // The hover state shows the full icon, while the resting image gets the faded
                // icon. GetComponentInChildren also searches the button's own GameObject, so it
                // sets whichever Image it finds first.
                b.spriteState = new SpriteState() { highlightedSprite = perkInfo.Icon };
                b.GetComponentInChildren<Image>().sprite = perkInfo.IconFade;
                b.GetComponentInChildren<TextMeshProUGUI>().text = perkInfo.TypeName;
            }
        }

        {
            var eventsCopy = new GameEventConfig[SceneSingletonBehaviour<GameEventsManager>.Instance.GameEvents.Length];
            Array.Copy(SceneSingletonBehaviour<GameEventsManager>.Instance.GameEvents, eventsCopy, eventsCopy.Length);
            Array.Sort(eventsCopy, (x, y) => string.Compare(x.TypeName, y.TypeName));
            foreach (var eventInfo in eventsCopy)
            {
                var b = Instantiate(cheatEventButtonPrefab, eventContent, false);
                b.onClick.AddListener(() => OnUseGameEvent((int)(eventInfo.Type)));
                b.GetComponentInChildren<TextMeshProUGUI>().text = eventInfo.TypeName;
            }
        }

        // Waves keep their config order, and each button passes the wave's name rather than an
        // index.
        foreach (var wave in waveConfig.Waves)
        {
            var b = Instantiate(cheatWaveButtonPrefab, waveContent, false);
            b.onClick.AddListener(() => OnUseGameZombiesWaves(wave.Name));
            b.GetComponentInChildren<TextMeshProUGUI>().text = wave.Name;
        }
    }

    public void OnEnable()
    {
        UpdateTexts();
    }

    /// <summary>
    /// Each label describes the opposite of the current state; for example, while fps is shown the
    /// label reads "Hide fps".
    /// </summary>
    private void UpdateTexts()
    {
        fpsText.text = SceneSingletonBehaviour<CheatsManager>.Instance.ShowFps ?
            "Hide fps" :
            "Show fps";
        godText.text = SceneSingletonBehaviour<CheatsManager>.Instance.GodMode ?
            "Disable God Mode" :
            "Enable God Mode";
        performanceModeText.text = AutoSingletonBehaviour<PerformanceManager>.Instance.IsEnabledPerfomanceMode ?
            "Disable Performance mode" :
            "Enable Performance mode";
        performanceInfoText.text = SceneSingletonBehaviour<CheatsManager>.Instance.ShowPerfInfo ?
            "Hide Performance info" :
            "Show Performance info";
        // Enum.GetName turns the saved int back into a member name, so the label reads None, the
        // first, second or Both; an int with no matching member gives no name.
        perkApplyTypeText.text = Enum.GetName(
            typeof(PerkApplyType),
            (PerkApplyType)AutoSingletonBehaviour<SaveManager>.Instance.Prefs.GetInt(CheatsPerkApplyTypePrefName, (int)PerkApplyType.Both));
    }

    public void OnBaseShowFps()
    {
        SceneSingletonBehaviour<CheatsManager>.Instance.ShowFps = !SceneSingletonBehaviour<CheatsManager>.Instance.ShowFps;
        UpdateTexts();
    }

    public void OnBaseGod()
    {
        SceneSingletonBehaviour<CheatsManager>.Instance.GodMode = !SceneSingletonBehaviour<CheatsManager>.Instance.GodMode;
        UpdateTexts();
    }

    public void OnPerformanceMode()
    {
        AutoSingletonBehaviour<PerformanceManager>.Instance.EnablePerfomanceMode(!AutoSingletonBehaviour<PerformanceManager>.Instance.IsEnabledPerfomanceMode);
        UpdateTexts();
    }

    public void OnPerformanceInfo()
    {
        SceneSingletonBehaviour<CheatsManager>.Instance.ShowPerfInfo = !SceneSingletonBehaviour<CheatsManager>.Instance.ShowPerfInfo;
        UpdateTexts();
    }

    /// <summary>
    /// The int from the UI event is cast straight to the enum without a range check.
    /// </summary>
    public void OnArenaUnitsInstantiate(int type)
    {
        SceneSingletonBehaviour<ArenaUnitsManager>.Instance.Instantiate((ArenaUnitType)type);
    }

    public void OnArenaUnitsInstantiateBonus(int type)
    {
        SceneSingletonBehaviour<BonusesManager>.Instance.Instantiate((BonusType)type);
    }

    public void OnArenaUnitsRemoveAll()
    {
        SceneSingletonBehaviour<ArenaUnitsManager>.Instance.RemoveAllUnits();
    }

    public void OnTurretArenaUnitInstantiate()
    {
        // The turret is placed at the first alive player hero's ground-plane position; if no hero
        // is alive, nothing happens.
        HeroController h = SceneSingletonBehaviour<HeroesManager>.Instance.AlivePlayerHeroes.FirstOrDefault();
        if (h != null)
        {
            SceneSingletonBehaviour<TdManager>.Instance.InstantiateTurret(h.transform.position.XZ());
        }
    }

    public void OnUsePerk(int type)
    {
        foreach (var h in SceneSingletonBehaviour<HeroesManager>.Instance.AlivePlayerHeroes)
        {
            // The mask is read from prefs for every hero. Example: a hero with PlayerIndex 1 tests
            // bit 2, which passes under Both (3) but fails under a first-only mask (1).
            int prefVal = AutoSingletonBehaviour<SaveManager>.Instance.Prefs.GetInt(CheatsPerkApplyTypePrefName, (int)PerkApplyType.Both);
            if ((((1 << h.PlayerIndex) & prefVal) != 0))
            {
                SceneSingletonBehaviour<PerksManager>.Instance.UsePerk(h, (PerkType)type, false);
            }
        }
    }

    public void OnPerkApplyType()
    {
        // Cycles first, then second, then Both, then back to first. Any other saved value,
        // including None, restarts at first-only. The result is written back to prefs and the
        // label is refreshed.
        PerkApplyType curValue = (PerkApplyType)AutoSingletonBehaviour<SaveManager>.Instance.Prefs.GetInt(CheatsPerkApplyTypePrefName, (int)PerkApplyType.Both);
        switch (curValue)
        {
            case PerkApplyType.Alex:
                curValue = PerkApplyType.Claire;
                break;
            case PerkApplyType.Claire:
                curValue = PerkApplyType.Both;
                break;
            case PerkApplyType.Both:
                curValue = PerkApplyType.Alex;
                break;
            default:
                curValue = PerkApplyType.Alex;
                break;
        }
        AutoSingletonBehaviour<SaveManager>.Instance.Prefs.SetInt(CheatsPerkApplyTypePrefName, (int)curValue);
        UpdateTexts();
    }

    public void OnUseGameEvent(int type)
    {
        SceneSingletonBehaviour<GameEventsManager>.Instance.AddEvent((GameEventType)type);
    }

    public void OnUseGameWeapons(int type)
    {
        // Gives the weapon to every alive player hero, with no check of the mask used for perks.
        foreach (var h in SceneSingletonBehaviour<HeroesManager>.Instance.AlivePlayerHeroes)
        {
            h.SetWeapon((WeaponType)type, false);
        }
    }

    public void OnUseGameZombiesWaves(string name)
    {
        SceneSingletonBehaviour<ZombiesWavesManager>.Instance.AddWaveToBeginWithName(name);
    }
}
