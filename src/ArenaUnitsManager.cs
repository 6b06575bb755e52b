/*
 * Spawns and recycles arena units through one pool per unit type, built in Init from the prefab
 * list. Pooled objects are activated when taken and deactivated when released. On each frame with
 * a nonzero delta, Update does one of two things. While KillUnits is set, it kills live units one
 * at a time on a random cooldown. Otherwise, when not paused, it opens fissures, spawns from the
 * current wave's weighted table and works off spawn requests. Spawns are counted per type against
 * each prefab's MaxCount and in total against maxSpawnedUnits, and they need a free position from
 * ObstaclesTools. Setting GameMode picks a wave config and resets all state; SetWaveName then
 * selects the weights.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ArenaUnitsManager : SceneSingletonBehaviour<ArenaUnitsManager>
{
    #region Constants

    #endregion



    #region Private properties
    [Header("Spawn settings")][SerializeField] private int maxSpawnedUnits = 1;
    [SerializeField] private int maxUnitsToSpawn = 1;
    [SerializeField] private float spawnCooldown = 1.0f;

    [Header("Units prefabs")][SerializeField] private List<BaseArenaUnitController> unitsPrefabs;

    [Header("Waves configs")][SerializeField] private ArenaUnitsWavesConfig survivalWaveConfig;
    [SerializeField] private ArenaUnitsWavesConfig tdWaveConfig;
    [SerializeField] private ArenaUnitsWavesConfig coopWaveConfig;

    [Header("Pool settings")][SerializeField] private int unitsPoolsInitialSize = 1;
    [Header("Fissure config"), SerializeField] private float fissureCooldown = float.MaxValue;

    [Header("Kill unit time")][SerializeField] private float minKillUnitCooldownDuration = 1;
    [SerializeField] private float maxKillUnitCooldownDuration = 1;

    [Header("Tags")][SerializeField, CustomAttributes.TagAsString] private string unitsRootTag = "";

    [Header("Dev")][SerializeField, CustomAttributes.ReadOnly] private bool paused = true;

    private Transform unitsRootTransform;

    /// <summary>
    /// Holds one pool per prefab type. The factory instantiates the prefab under the units root and
    /// runs the unit's Init once for each object it creates.
    /// </summary>
    private Dictionary<ArenaUnitType, Pool<BaseArenaUnitController>> unitsPool =
        new Dictionary<ArenaUnitType, Pool<BaseArenaUnitController>>();

    /// <summary>
    /// Rises on each random-position spawn and is compared with the prefab's MaxCount. It returns
    /// to zero only through Reset or Clean.
    /// </summary>
    private Dictionary<ArenaUnitType, int> spawnedUnits = new Dictionary<ArenaUnitType, int>();
    /// <summary>
    /// Total count that the wave spawner checks against maxSpawnedUnits. Destroy decrements it and
    /// RemoveAllUnits zeroes it.
    /// </summary>
    private int spawnedUnitsCount = 0;

    /// <summary>
    /// Pending spawn requests per type. Instantiate(type) adds them and UpdateUnitsToSpawn removes
    /// them as spawns succeed.
    /// </summary>
    private Dictionary<ArenaUnitType, int> unitsToSpawn = new Dictionary<ArenaUnitType, int>();

    /// <summary>
    /// Gives a fixed order of types, so loops walk this list instead of the dictionaries.
    /// </summary>
    private List<ArenaUnitType> unitsKeyList = new List<ArenaUnitType>();

    private float currentSpawnCooldown = 0.0f;

    private float currentFissureCooldown = 0.0f;

    private float hpMultiplier = 1;
    private int fissuresPerSpawn = 0;

    private bool killUnits = false;
    /// <summary>
    /// Counts down between kills. The KillUnits setter zeroes it, so the first kill comes on the
    /// next frame.
    /// </summary>
    private float killUnitCooldownTime;
    private ArenaUnitsWavesConfig config;
    /// <summary>
    /// Stays null until SetWaveName finds a wave; while it is null, no wave spawning happens.
    /// </summary>
    private ArenaUnitsWaveInfo.WeightInfo[] waveWeights;
    #endregion



    #region Implementation of BaseSingletonBehaviour
    protected override void Init()
    {
        unitsRootTransform = GameObject.FindGameObjectWithTag(unitsRootTag).transform;
        
        foreach (BaseArenaUnitController unitPrefab in unitsPrefabs)
        {
            spawnedUnits[unitPrefab.Type] = 0;
            unitsToSpawn[unitPrefab.Type] = 0;

            unitsKeyList.Add(unitPrefab.Type);

            unitsPool[unitPrefab.Type] = new Pool<BaseArenaUnitController>(unitsPoolsInitialSize,
                () => {
                    BaseArenaUnitController unit = Instantiate(unitPrefab, unitsRootTransform);
                    
                    unit.Init();

                    return unit;
                },
                value => { Destroy(value.gameObject); },
                value => { value.gameObject.SetActive(true); },
                value => { value.gameObject.SetActive(false); }
            );
        }

        // Selects the survival config and resets, so waveWeights starts out null.
        GameMode = ModeType.Survival;
    }

    private void Update()
    {
        float deltaTime = Time.deltaTime;

        // A zero delta, as when Time.timeScale is 0, skips every timer and all spawning.
        if (deltaTime != 0)
        {
            // Kill mode takes priority over spawning and runs even while paused.
            if (KillUnits)
            {
                killUnitCooldownTime -= deltaTime;
                if (killUnitCooldownTime <= 0)
                {
                    BaseArenaUnitController target =
                        SceneSingletonBehaviour<ArenaUnitsManager>.Instance.AliveArenaUnits.FirstOrDefault();
                    // When no live unit is left, kill mode switches itself off.
                    if (target == null)
                    {
                        KillUnits = false;
                    }
                    else
                    {
                        killUnitCooldownTime =
                            UnityEngine.Random.Range(minKillUnitCooldownDuration, maxKillUnitCooldownDuration);
                        target.Kill();
                    }
                }
            }
            else if (!paused)
            {
                UpdateFissure(deltaTime);
                UpdateWave(deltaTime);
                UpdateUnitsToSpawn();
            }
        }
    }
    #endregion


    public int FissuresPerSpawn
    {
        get
        {
            return fissuresPerSpawn;
        }
        set
        {
            fissuresPerSpawn = value;
        }
    }

    public float HpMultiplier
    {
        get
        {
            return hpMultiplier;
        }
        set
        {
            hpMultiplier = value;
        }
    }

    public void Pause()
    {
        paused = true;
    }

    public void Resume()
    {
        paused = false;
    }

    public void AddHpMultiplier(float multiplier)
    {
        hpMultiplier += multiplier;
    }

    public void Instantiate(ArenaUnitType type)
    {
        // Min caps pending requests per type: with maxUnitsToSpawn 1, two calls still leave a
        // single request.
        unitsToSpawn[type] = Mathf.Min(unitsToSpawn[type] + 1, maxUnitsToSpawn);
    }

    /// <summary>
    /// Places a unit at a given point. This skips the per-type MaxCount check, the position search
    /// and the per-type counter.
    /// </summary>
    public BaseArenaUnitController Instantiate(ArenaUnitType type, Vector2 position)
    {
        return Spawn(type, position);
    }

    public void Destroy(BaseArenaUnitController unit)
    {
        unit.PrepareToFinish();
        unitsPool[unit.Type].Release(unit);
        spawnedUnitsCount--;
    }

    public ModeType GameMode
    {
        set
        {
            switch (value)
            {
                case ModeType.Survival:
                    config = survivalWaveConfig;
                    break;
                case ModeType.Td:
                    config = tdWaveConfig;
                    break;
                case ModeType.Coop:
                    config = coopWaveConfig;
                    break;
            }

            // Any mode change clears units and spawn state. A value outside the three cases keeps
            // the previous config but still resets.
            Reset();
        }
    }

    public void SetWaveName(string waveName)
    {
        // Matches the wave name exactly. On failure waveWeights becomes null, which halts wave
        // spawning until a valid name is set.
        var waveIndex = Array.FindIndex(config.Waves, value => value.Name == waveName);

        if (waveIndex >= 0)
        {
            waveWeights = config.Waves[waveIndex].Weights;
        }
        else
        {
            Debug.LogWarning("Can not find wave with name " + waveName);
            waveWeights = null;
        }
    }

    public void Reset()
    {
        RemoveAllUnits();

        waveWeights = null;

        foreach (ArenaUnitType enemyType in unitsKeyList)
        {
            spawnedUnits[enemyType] = 0;
        }

        foreach (ArenaUnitType enemyType in unitsKeyList)
        {
            unitsToSpawn[enemyType] = 0;
        }

        currentSpawnCooldown = 0.0f;
        currentFissureCooldown = 0.0f;

        fissuresPerSpawn = 0;
    }

    /// <summary>
    /// Unlike RemoveAllUnits, calls Hide on each unit the pool lists without releasing it. It
    /// leaves spawnedUnitsCount and pending requests unchanged.
    /// </summary>
    public void Clean()
    {
        foreach (ArenaUnitType enemyType in unitsKeyList)
        {
            spawnedUnits[enemyType] = 0;
        }

        foreach (KeyValuePair<ArenaUnitType, Pool<BaseArenaUnitController>> pair in unitsPool)
        {
            if (pair.Value.Count > 0)
            {
                for (var i = pair.Value.Count - 1; i >= 0; i--)
                {
                    pair.Value[i].Hide();
                }
            }
        }
    }

    public void RemoveAllUnits()
    {
        foreach (var pair in unitsPool)
        {
            if (pair.Value.Count > 0)
            {
                for (var i = pair.Value.Count - 1; i >= 0; i--)
                {
                    pair.Value[i].PrepareToFinish();
                }

                // Each unit is prepared to finish first, then the whole pool is released at once.
                pair.Value.ReleaseAll();
            }
        }
        
        spawnedUnitsCount = 0;
    }

    public bool KillUnits
    {
        get
        {
            return killUnits;
        }
        set
        {
            killUnits = value;
            killUnitCooldownTime = 0;
        }
    }

    /// <summary>
    /// Enumerates lazily, so FirstOrDefault in Update stops at the first alive unit it finds.
    /// </summary>
    public IEnumerable<BaseArenaUnitController> AliveArenaUnits
    {
        get
        {
            for (int i = 0; i < unitsKeyList.Count; i++)
            {
                var key = unitsKeyList[i];

                for (int j = unitsPool[key].Count - 1; j >= 0; j--)
                {
                    if (unitsPool[key][j].IsAlive)
                    {
                        yield return unitsPool[key][j];
                    }
                }
            }
        }
    }

    private void UpdateFissure(float deltaTime)
    {
        currentFissureCooldown += deltaTime;
        // Fires once every fissureCooldown seconds. With the default of float.MaxValue it
        // effectively never fires, and with fissuresPerSpawn at 0 it creates nothing.
        if (currentFissureCooldown >= fissureCooldown)
        {
            currentFissureCooldown = 0.0f;

            for (int i = 0; i < fissuresPerSpawn; i++)
            {
                // Each fissure lands at a random point in a 60 by 60 square centred on the origin,
                // with a coin-flip flag.
                SceneSingletonBehaviour<HexManager>.Instance.CreateFissure(
                    new Vector2(UnityEngine.Random.Range(-30f, 30f), UnityEngine.Random.Range(-30f, 30f)),
                    UnityEngine.Random.value > 0.5f);
            }
        }
    }

    private void UpdateWave(float deltaTime)
    {
        currentSpawnCooldown += deltaTime;

        // The cooldown keeps growing while spawning is blocked, so the next spawn happens as soon
        // as the limit and weights allow.
        if (currentSpawnCooldown >= spawnCooldown && waveWeights != null && spawnedUnitsCount < maxSpawnedUnits)
        {
            // Probability holds cumulative bounds ending at 1, and the first entry whose bound
            // reaches rnd wins. With bounds 0.25 and 1.0, an rnd of 0.6 picks the second type.
            float rnd = UnityEngine.Random.value;

            BaseArenaUnitController unit = null;
            for (int i = 0; i < waveWeights.Length; i++)
            {
                if (rnd <= waveWeights[i].Probability)
                {
                    unit = Spawn(waveWeights[i].Type);
                    break;
                }
            }

            // A failed spawn, from a type at its MaxCount or no free position, leaves the cooldown
            // full. It then retries next frame with a new roll.
            if (unit != null)
            {
                currentSpawnCooldown = 0.0f;
            }
        }
    }

    private void UpdateUnitsToSpawn()
    {
        foreach (ArenaUnitType type in unitsKeyList)
        {
            if (unitsToSpawn[type] > 0)
            {
                // A failed spawn keeps the request pending for a later frame.
                if (Spawn(type) != null)
                {
                    unitsToSpawn[type]--;
                }
            }
        }
    }

    private BaseArenaUnitController Spawn(ArenaUnitType type)
    {
        // The prefab check uses Unity's object truth test, so a missing prefab means no spawn.
        BaseArenaUnitController prefab = unitsPrefabs.Find(value => value.Type == type);

        Vector2 position;

        if (prefab && (spawnedUnits[type] < prefab.MaxCount) &&
            ObstaclesTools.FindPosition(out position, prefab.Radius))
        {
            spawnedUnits[type] += 1;
            spawnedUnitsCount++;
            
            BaseArenaUnitController unit = unitsPool[type].GetNewObject();
            unit.transform.localPosition = MathTools.XAY(position);

            // Passes the current hpMultiplier; units already spawned are not given later changes
            // by this class.
            unit.PrepareToStart(hpMultiplier);

            return unit;
        }
        return null;
    }

    private BaseArenaUnitController Spawn(ArenaUnitType type, Vector2 position)
    {
        if (unitsPrefabs.Find(value => value.Type == type))
        {
            spawnedUnitsCount++;
            BaseArenaUnitController unit = unitsPool[type].GetNewObject();
            unit.transform.localPosition = MathTools.XAY(position);

            unit.PrepareToStart(hpMultiplier);

            return unit;
        }
        return null;
    }



    #region Templates
    #endregion
}
