/*
 * Spawns and recycles pickups using one pool per prefab type, three weighted random waves for
 * plain bonuses, weapons and runes, and a per-type count of pending spawns. While not paused, each
 * frame advances the waves, which spawn on their own cooldowns, and then drains the pending
 * counts. Every spawn goes through Spawn, which rejects positions whose hex height is outside the
 * min and max Y, and bonuses go back to their pool through Destroy. Init ends by selecting the
 * Survival configs, and nothing runs until Resume clears the initial paused flag.
 */
using System;
using System.Collections.Generic;
using CustomAttributes;
using VELTENOR.Entities;
using UnityEngine;

public class BonusesManager : SceneSingletonBehaviour<BonusesManager>
{
    [Header("Bonuses prefabs")]
    [SerializeField]
    private List<BaseBonusController> bonusesPrefabs;

    [Header("Waves configs")]
    [SerializeField]
    private BonusesWavesConfig bonusesSurvivalWaveConfig;

    [SerializeField]
    private BonusesWavesConfig bonusesTdWaveConfig;

    [SerializeField]
    private BonusesWavesConfig bonusesCoopWaveConfig;

    [SerializeField]
    private BonusesWavesConfig weaponsSurvivalWaveConfig;

    [SerializeField]
    private BonusesWavesConfig weaponsTdWaveConfig;

    [SerializeField]
    private BonusesWavesConfig weaponsCoopWaveConfig;

    [SerializeField]
    private BonusesWavesConfig runesSurvivalWaveConfig;

    [SerializeField]
    private BonusesWavesConfig runesTdWaveConfig;

    [SerializeField]
    private BonusesWavesConfig runesCoopWaveConfig;

    [Header("Dev")]
    [SerializeField]
    private BonusWave bonusesWave;

    [SerializeField]
    private BonusWave weaponsWave;

    [SerializeField]
    private BonusWave runesWave;

    [Header("Spawn settings")]
    [SerializeField]
    private int maxBonusesToSpawn = 1;

    [SerializeField]
    private float maxYToSpawn = 1f;

    [SerializeField]
    private float minYToSpawn = -1f;

    [Header("Pool settings")]
    [SerializeField]
    private int bonusesPoolsInitialSize = 1;

    [Header("Tags")]
    [SerializeField, TagAsString]
    private string bonusesRootTag = "";

    [SerializeField, ReadOnly]
    private bool paused = true;

    [SerializeField, ReadOnly]
    private float statsMultiplier = 1f;

    /// <summary>
    /// Keyed by prefab Type; every dictionary here indexed by a type assumes that type has a
    /// prefab, otherwise the indexer throws KeyNotFoundException.
    /// </summary>
    private Dictionary<BonusType, Pool<BaseBonusController>> bonusesPool = new Dictionary<BonusType, Pool<BaseBonusController>>();

    private Dictionary<BonusType, int> bonusesToSpawn = new Dictionary<BonusType, int>();

    /// <summary>
    /// Prefab types in list order, which sets the order in which pending spawns are tried each
    /// frame.
    /// </summary>
    private List<BonusType> bonusesKeyList = new List<BonusType>();

    private Transform bonusesRootTransform;

    protected override void Init()
    {
        bonusesRootTransform = GameObject.FindGameObjectWithTag(bonusesRootTag).transform;
        foreach (BaseBonusController bonusPrefab in bonusesPrefabs)
        {
            bonusesToSpawn[bonusPrefab.Type] = 0;
            bonusesKeyList.Add(bonusPrefab.Type);
            // The lambdas instantiate a copy under the bonuses root and run its Init, destroy its
            // GameObject, and switch the GameObject on and off; foreach gives each lambda its own
            // bonusPrefab.
            bonusesPool[bonusPrefab.Type] = new Pool<BaseBonusController>(bonusesPoolsInitialSize,
                () =>
                {
                    BaseBonusController baseBonusController = Instantiate(bonusPrefab, bonusesRootTransform);
                    baseBonusController.Init();
                    return baseBonusController;
                },
                value =>
                {
                    Destroy(value.gameObject);
                },
                value =>
                {
                    value.gameObject.SetActive(true);
                },
                value =>
                {
                    value.gameObject.SetActive(false);
                });
        }

        // Gives the waves weights and clears all state before the first Update.
        SetGameMode(ModeType.Survival);
    }

    private void Update()
    {
        var deltaTime = Time.deltaTime;
        if (!paused && deltaTime != 0f)
        {
            bonusesWave.Update(deltaTime);
            weaponsWave.Update(deltaTime);
            runesWave.Update(deltaTime);

            // Runs after the waves, so a wave spawn and a pending spawn of the same type can both
            // happen in one frame.
            UpdateBonusesToSpawn();
        }
    }

    public float StatsMultiplier
    {
        get => statsMultiplier;
        set => statsMultiplier = value;
    }

    public void Pause() => paused = true;

    public void Resume() => paused = false;

    /// <summary>
    /// Queues a spawn instead of spawning, so a failed position search is retried on later frames.
    /// </summary>
    public void Instantiate(BonusType type)
    {
        bonusesToSpawn[type] = Mathf.Min(bonusesToSpawn[type] + 1, maxBonusesToSpawn);
    }

    public void InstantiateRandomWeapon()
    {
        if (weaponsWave.GetRandom(out var type))
        {
            bonusesToSpawn[type] = Mathf.Min(bonusesToSpawn[type] + 1, maxBonusesToSpawn);
        }
    }

    public void InstantiateRandomBonus()
    {
        if (bonusesWave.GetRandom(out var type))
        {
            bonusesToSpawn[type] = Mathf.Min(bonusesToSpawn[type] + 1, maxBonusesToSpawn);
        }
    }

    public void InstantiateRandomRune()
    {
        if (runesWave.GetRandom(out var type))
        {
            bonusesToSpawn[type] = Mathf.Min(bonusesToSpawn[type] + 1, maxBonusesToSpawn);
        }
    }

    /// <summary>
    /// Spawns at once at the given point, skipping the position search and the queue; returns null
    /// when the type has no prefab or the hex height there is out of range.
    /// </summary>
    public BaseBonusController Instantiate(BonusType type, Vector2 position)
    {
        var prefab = bonusesPrefabs.Find(value => value.Type == type);
        if (prefab != null)
        {
            return Spawn(type, position);
        }

        return null;
    }

    public BaseBonusController InstantiateRandomWeapon(Vector2 position)
    {
        if (weaponsWave.GetRandom(out var type))
        {
            var prefab = bonusesPrefabs.Find(value => value.Type == type);
            if (prefab != null)
            {
                return Spawn(type, position);
            }
        }

        return null;
    }

    public BaseBonusController InstantiateRandomBonus(Vector2 position)
    {
        if (bonusesWave.GetRandom(out var type))
        {
            var prefab = bonusesPrefabs.Find(value => value.Type == type);
            if (prefab != null)
            {
                return Spawn(type, position);
            }
        }

        return null;
    }

    public BaseBonusController InstantiateRandomRune(Vector2 position)
    {
        if (runesWave.GetRandom(out var type))
        {
            var prefab = bonusesPrefabs.Find(value => value.Type == type);
            if (prefab != null)
            {
                return Spawn(type, position);
            }
        }

        return null;
    }

    /// <summary>
    /// Removes the entity and used area before returning the bonus to its pool, so a pooled object
    /// keeps no registrations.
    /// </summary>
    public void Destroy(BaseBonusController bonus)
    {
        bonus.PrepareToFinish();
        bonusesPool[bonus.Type].Release(bonus);
    }

    public void SetGameMode(ModeType mode)
    {
        switch (mode)
        {
            case ModeType.Survival:
                bonusesWave.SetWaveConfig(bonusesSurvivalWaveConfig);
                weaponsWave.SetWaveConfig(weaponsSurvivalWaveConfig);
                runesWave.SetWaveConfig(runesSurvivalWaveConfig);
                break;
            case ModeType.Td:
                bonusesWave.SetWaveConfig(bonusesTdWaveConfig);
                weaponsWave.SetWaveConfig(weaponsTdWaveConfig);
                runesWave.SetWaveConfig(runesTdWaveConfig);
                break;
            case ModeType.Coop:
                bonusesWave.SetWaveConfig(bonusesCoopWaveConfig);
                weaponsWave.SetWaveConfig(weaponsCoopWaveConfig);
                runesWave.SetWaveConfig(runesCoopWaveConfig);
                break;
        }

        // Runs for every mode, including one without a case, which keeps the current configs.
        Reset();
    }

    /// <summary>
    /// Points all three waves at the wave with this name in their current configs; an unknown name
    /// keeps each wave's previous weights, and each wave's timer restarts either way.
    /// </summary>
    public void SetWaveName(string waveName)
    {
        bonusesWave.InitWave(waveName);
        weaponsWave.InitWave(waveName);
        runesWave.InitWave(waveName);
    }

    /// <summary>
    /// Clears live bonuses at once, without the disappearing animation, zeroes the pending counts
    /// and sets the stats multiplier back to 1.
    /// </summary>
    public void Reset()
    {
        RemoveAllBonuses();

        foreach (var key in bonusesKeyList)
        {
            bonusesToSpawn[key] = 0;
        }

        statsMultiplier = 1f;
    }

    /// <summary>
    /// Unlike Reset, goes through Hide for each live bonus, so the sounds and disappearing
    /// animations play, and bonuses with an Animator reach the pool only when their animation event
    /// fires.
    /// </summary>
    public void Clean()
    {
        foreach (var valuePair in bonusesPool)
        {
            var bonuses = valuePair.Value;
            if (bonuses.Count > 0)
            {
                for (int i = 0; i < bonuses.Count; i++)
                {
                    bonuses[i].Hide();
                }
            }
        }
    }

    public WeaponType GetCurrentWaveRandomWeapon()
    {
        return weaponsWave.GetRandom(out var type)
            ? BonusTools.ConvertBonusToWeapon(type)
            : WeaponType.None;
    }

    /// <summary>
    /// Yields lazily from each pool, highest index first, using the pool's count and indexer.
    /// </summary>
    public IEnumerable<BaseBonusController> AliveBonuses
    {
        get
        {
            for (int i = 0; i < bonusesKeyList.Count; i++)
            {
                var bonusKey = bonusesKeyList[i];
                for (int j = bonusesPool[bonusKey].Count - 1; j >= 0; j--)
                {
                    yield return bonusesPool[bonusKey][j];
                }
            }
        }
    }

    private void RemoveAllBonuses()
    {
        foreach (var valuePair in bonusesPool)
        {
            var bonuses = valuePair.Value;
            if (bonuses.Count > 0)
            {
                for (int i = 0; i < bonuses.Count; i++)
                {
                    bonuses[i].PrepareToFinish();
                }

                bonuses.ReleaseAll();
            }
        }
    }

    /// <summary>
    /// At most one spawn per type per frame; the count drops only when a bonus actually appears, so
    /// a failed attempt repeats next frame.
    /// </summary>
    private void UpdateBonusesToSpawn()
    {
        foreach (var type in bonusesKeyList)
        {
            if (bonusesToSpawn[type] > 0)
            {
                var bonus = Spawn(type);
                if (bonus != null)
                {
                    bonusesToSpawn[type]--;
                }
            }
        }
    }

    private BaseBonusController Spawn(BonusType type)
    {
        var prefab = bonusesPrefabs.Find(value => value.Type == type);
        // The prefab's Radius is passed to ObstaclesTools.FindPosition; a missing prefab or a
        // failed search returns null.
        if (prefab && ObstaclesTools.FindPosition(out var position, prefab.Radius))
        {
            return Spawn(type, position);
        }

        return null;
    }

    private BaseBonusController Spawn(BonusType type, Vector2 positon)
    {
        var y = SceneSingletonBehaviour<HexManager>.Instance.GetHexY(positon);
        // Inclusive bounds: with the defaults -1 and 1, hex heights of -1 and 1 are accepted and
        // 1.2 is rejected.
        if (y >= minYToSpawn && y <= maxYToSpawn)
        {
            var bonus = bonusesPool[type].GetNewObject();
            bonus.transform.localPosition = positon.XAY(0);
            // The position is set first because PrepareToStart registers the entity and used area
            // at the local position.
            bonus.PrepareToStart();
            return bonus;
        }

        return null;
    }

    /// <summary>
    /// Holds one config, the weights of its current wave and the time since its last successful
    /// spawn.
    /// </summary>
    [Serializable]
    private class BonusWave
    {
        [SerializeField, ReadOnly]
        private float duration;

        private BonusesWavesConfig config;
        private BonusesWaveInfo.WeightInfo[] waveWeights;

        public void SetWaveConfig(BonusesWavesConfig config)
        {
            this.config = config;
            // Always starts on the first wave, so every config needs at least one.
            waveWeights = config.Waves[0].Weights;
            duration = 0;
        }

        public void InitWave(string waveName)
        {
            var index = Array.FindIndex(this.config.Waves, value => value.Name == waveName);
            if (index >= 0)
            {
                var wave = this.config.Waves[index];
                waveWeights = wave.Weights;
            }
            else
            {
                Debug.LogWarning("Can not find wave with name " + waveName);
            }

            duration = 0;
        }

        public void Update(float deltaTime)
        {
            duration += deltaTime;

            // Once the cooldown has passed, a spawn is attempted every frame and the timer resets
            // only on success: with cooldown 5, a failed attempt at 5.0 s is retried on the next
            // frame.
            if (duration >= config.Cooldown && GetRandom(out var type))
            {
                var newBonus = SceneSingletonBehaviour<BonusesManager>.Instance.Spawn(type);
                if (newBonus != null)
                {
                    duration = 0;
                }
            }
        }

        /// <summary>
        /// Probabilities are cumulative and the last one is 1, so the first entry at or above a
        /// random value in [0,1] wins: with 0.25 and 1, a value of 0.2 picks the first type and 0.6
        /// the second. An empty table returns false with Hp.
        /// </summary>
        public bool GetRandom(out BonusType type)
        {
            var randomValue = UnityEngine.Random.value;

            for (int i = 0; i < waveWeights.Length; i++)
            {
                if (randomValue <= waveWeights[i].Probability)
                {
                    type = waveWeights[i].Type;
                    return true;
                }
            }

            type = BonusType.Hp;
            return false;
        }
    }
}
