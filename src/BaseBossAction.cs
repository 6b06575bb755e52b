/*
 * Runs a boss arrival as a timed state machine. Init builds the states, and Apply ticks them while
 * ignoring its value. StartSpawn enters Init, which pauses arena units and the announcer, raises
 * hex walls around living heroes, turns off their aiming, blocks XP and kills every zombie but the
 * boss. FindPosition then searches for a free spot and PreSpawnWave plays color and height waves
 * there. The run ends either in NoBoss, or in PreSpawn, Hud, Spawn and PostSpawn, which dig the
 * hole, show the boss HUD, spawn the boss and restore what Init changed. stateTime, the found flag
 * and the spawn position are shared by all states.
 */
using UnityEngine;
using CustomAttributes;

[CreateAssetMenu(fileName = "BaseBossAction", menuName = "ScriptableObjects/GameActions/Bosses/BaseBossAction")]
public class BaseBossAction : BaseGameAction
{
    /// <summary>
    /// Used both for the boss HUD in Hud and for the zombie created in Spawn.
    /// </summary>
    [SerializeField] private ZombieType bossType = ZombieType.BigBoss;

    [Header("Pre spawn drawing")]
    [SerializeField, Expand("type")] private HexDrawingTypeInfo preSpawnDrawing;

    [Header("Pre spawn wave settings")]
    [SerializeField] private Color preSpawnWaveColor;
    [SerializeField] private HexColorWaveConfig preSpawnColorWaveConfig;
    [SerializeField] private HexWaveConfig preSpawnWaveConfig;

    [Header("Hero wall settings")]
    [SerializeField] private uint heroWallRadius = 1;
    [SerializeField] private float heroWallHeight = 1f;
    [SerializeField] private float heroWallMovingDuration = 1f;

    [Header("Bosss hole settings")]
    [SerializeField] private uint bossHoleRadius = 1;
    [SerializeField] private float bossHoleHeight = 1f;
    [SerializeField] private float bossHoleMovingDuration = 1f;

    [Header("Spawn drawin wave settings")]
    [SerializeField] private HexDrawingWaveConfig spawnDrawingWaveConfig;
    [SerializeField, Expand(true, false, "type")] private HexDrawingTypeInfo[] spawnDrawings;
    [SerializeField, Expand("type")] private HexDrawingTypeInfo noBossDrawing;

    [Header("Find position attempt")]
    [SerializeField] private int findPositionAttempts = 1;

    [Header("States durations")]
    [SerializeField] private float findPositionDuration = 1f;
    [SerializeField] private float preSpawnWaveDuration = 1f;
    [SerializeField] private float hudDuration = 1f;

    [Header("Audio clips")]
    [SerializeField] private AudioClip preSpawnWaveAudioClip;
    [SerializeField] private AudioClip spawnAudioClip;

    /// <summary>
    /// Built once by Init; Apply only ticks it.
    /// </summary>
    private StateMachine<State> stateMachine;
    /// <summary>
    /// AddHeroUsedAreas fills one slot per living hero in enumeration order, and
    /// RemoveHeroUsedAreas clears them.
    /// </summary>
    private HexUsedArea[] heroesUsedAreas;
    /// <summary>
    /// Seconds spent in the current timed state; each timed state resets it on entry.
    /// </summary>
    private float stateTime;
    /// <summary>
    /// Set by the FindPosition search; if it is still false when the search ends, a fallback near
    /// the heroes is used for the waves and the run goes to NoBoss.
    /// </summary>
    private bool positionToSpawnFound;
    private Vector2 positionTospawn;

    /// <summary>
    /// The value is ignored. Every timer advances by Time.deltaTime only here, and stateMachine is
    /// null until Init has run.
    /// </summary>
    public override void Apply(float value)
    {
        stateMachine.Update();
    }

    /// <summary>
    /// Passing through None first clears stateTime, the used areas and the previous spawn position
    /// before Init starts a new run.
    /// </summary>
    public void StartSpawn()
    {
        ResetSpawning();
        stateMachine.CurrentState = State.Init;
    }

    /// <summary>
    /// Also true before the first StartSpawn, because Init leaves the machine in None.
    /// </summary>
    public bool SpawnFinished
    {
        get
        {
            return stateMachine.CurrentState == State.None;
        }
    }

    public void ResetSpawning()
    {
        stateMachine.CurrentState = State.None;
    }

    /// <summary>
    /// Builds the states only on the first call, so calling it again keeps the current state.
    /// </summary>
    public void Init()
    {
        if (stateMachine == null)
        {
            stateMachine = new StateMachine<State>();

            heroesUsedAreas = new HexUsedArea[4];

            stateMachine.AddState(State.None, delegate ()
            {
                RemoveHeroUsedAreas();
                stateTime = 0;
                positionToSpawnFound = false;
                positionTospawn = Vector2.zero;

            }, null, null, null);

            stateMachine.AddState(State.Init, delegate ()
            {
                ArenaUnitsManager.Instance.Pause();
                AnnouncerManager.Instance.Pause();

                // Reserves areas one ring smaller than the wall around heroes, raises the walls,
                // then replaces those areas with ones of the full wall radius.
                AddHeroUsedAreas(heroWallRadius - 1);
                CreateHeroesHolls();
                AddHeroUsedAreas(heroWallRadius);

                HeroesAimingEnabled = false;
                // Stays set through FindPosition and is cleared on entering PreSpawnWave.
                GameStatisticManager.Instance.XpStateInfo.XpBlocker = true;

                ZombiesManager.Instance.KillAllButBoss();
                ArenaUnitsManager.Instance.KillUnits = true;

                stateMachine.CurrentState = State.FindPosition;

            }, null, null, null);

            stateMachine.AddState(State.FindPosition, delegate ()
            {
                stateTime = 0;
            },
            delegate () {
                stateTime += Time.deltaTime;

                // The search ends only once stateTime exceeds findPositionDuration, so even a spot
                // found on the first frame waits out the full duration.
                if(stateTime > findPositionDuration)
                {
                    stateMachine.CurrentState = State.PreSpawnWave;
                    return;
                }

                // Retries on later frames only while nothing has been found; after a success the
                // state just waits.
                if (!positionToSpawnFound)
                {
                    for (int attempt = 0; attempt < findPositionAttempts; attempt++)
                    {
                        positionToSpawnFound = ObstaclesTools.FindPositionForBoss(out positionTospawn, bossHoleRadius, bossHoleRadius);

                        if (positionToSpawnFound)
                        {
                            break;
                        }
                    }
                }

            },
            delegate () {
                if (!positionToSpawnFound)
                {
                    // With no free spot, a point 0 to 5 units from the heroes' centre on each axis
                    // is used only for the waves, and NoBoss follows.
                    positionTospawn = HeroesCenterPosition + new Vector2(Random.value, Random.value) * 5f;
                }

            });

            stateMachine.AddState(State.PreSpawnWave, delegate ()
            {
                stateTime = 0;

                ArenaUnitsManager.Instance.Clean();

                GameStatisticManager.Instance.XpStateInfo.XpBlocker = false;

                AudioManager.Instance.PlaySound(preSpawnWaveAudioClip);

                HexManager.Instance.RemoveFissures();
                HexManager.Instance.CreateColorWave(positionTospawn, preSpawnWaveColor, false, ref preSpawnColorWaveConfig);
                HexManager.Instance.CreateWave(positionTospawn, ref preSpawnWaveConfig);

            },
            delegate()
            {
                stateTime += Time.deltaTime;

                if (stateTime >= preSpawnWaveDuration)
                {
                    // A found spot leads to PreSpawn and the boss; otherwise the run goes to
                    // NoBoss.
                    stateMachine.CurrentState = positionToSpawnFound ? State.PreSpawn : State.NoBoss;
                }
            });

            stateMachine.AddState(State.NoBoss, delegate ()
            {
                AnnouncerManager.Instance.Add(LocalizationManager.Instance.Get(LocalizationKey.GAME_NO_BOSS));
                // Plays at the arena origin, not at the fallback position.
                HexManager.Instance.CreateDrawingWave(Vector2.zero, ref spawnDrawingWaveConfig, noBossDrawing.Type);

                // Undoes Init's used areas, aiming lock and pauses, as PostSpawn does, before
                // returning to None.
                RemoveHeroUsedAreas();
                HeroesAimingEnabled = true;
                ArenaUnitsManager.Instance.Resume();
                AnnouncerManager.Instance.Resume();

                stateMachine.CurrentState = State.None;

            }, null, null, null);

            stateMachine.AddState(State.PreSpawn, delegate ()
            {
                stateTime = 0;

                // Picks one spawn drawing at random; with none configured, no drawing wave plays.
                if (spawnDrawings.Length > 0)
                {
                    HexManager.Instance.CreateDrawingWave(positionTospawn, ref spawnDrawingWaveConfig, spawnDrawings[Random.Range(0, spawnDrawings.Length)].Type);
                }

                AnnouncerManager.Instance.Add(LocalizationManager.Instance.Get(LocalizationKey.GAME_WILD_BOSS));

                // A configured drawing replaces the stacked holes. Otherwise, with bossHoleRadius
                // 3 and height 1, the first three calls use radii 4, 3 and 2 at heights 0.2, 0.5
                // and 0.8. The last call passes 0 and 1 at the full height 1; for a radius of 2 or
                // less, that pair is 0 and 0.
                if(preSpawnDrawing.Type != HexDrawingType.None)
                {
                    HexManager.Instance.CreateDrawing(positionTospawn, preSpawnDrawing.Type);
                }
                else
                {
                    HexManager.Instance.CreateHole(positionTospawn, bossHoleRadius + 1, 0, bossHoleHeight * 0.2f, BossHoleActionDuration, bossHoleMovingDuration);
                    HexManager.Instance.CreateHole(positionTospawn, bossHoleRadius, 0, bossHoleHeight * 0.5f, BossHoleActionDuration, bossHoleMovingDuration);
                    HexManager.Instance.CreateHole(positionTospawn, bossHoleRadius - 1, 0, bossHoleHeight * 0.8f, BossHoleActionDuration, bossHoleMovingDuration);

                    HexManager.Instance.CreateHole(positionTospawn, 0, bossHoleRadius > 2 ? bossHoleRadius - 2 : 0, bossHoleHeight, BossHoleActionDuration, bossHoleMovingDuration);
                }

            },
            delegate () {
                stateTime += Time.deltaTime;

                // The dug hole gets bossHoleMovingDuration before the HUD appears.
                if (stateTime >= bossHoleMovingDuration)
                {
                    stateMachine.CurrentState = State.Hud;
                }

                
            });

            stateMachine.AddState(State.Hud, delegate ()
            {
                stateTime = 0;

                // Music pauses while the boss HUD shows and resumes in this state's last delegate.
                AudioManager.Instance.PauseMusic(0);

                HudManager.Instance.ShowBossHud(bossType);

            },
            delegate () {
                stateTime += Time.deltaTime;

                if(stateTime >= hudDuration)
                {
                    stateMachine.CurrentState = State.Spawn;
                }
            },
            delegate()
            {
                AudioManager.Instance.ResumeMusic(0);
            });

            stateMachine.AddState(State.Spawn, delegate ()
            {
                AudioManager.Instance.PlaySound(spawnAudioClip);

                // The boss appears at the found position, and the same delegate moves straight on
                // to PostSpawn.
                ZombiesManager.Instance.InstantiateZombie(bossType, positionTospawn);

                stateMachine.CurrentState = State.PostSpawn;

            }, null, null, null);

            stateMachine.AddState(State.PostSpawn, delegate ()
            {
                stateTime = 0;
            },
            delegate () {
                stateTime += Time.deltaTime;

                // Waits bossHoleMovingDuration again after the spawn before returning to None.
                if (stateTime >= bossHoleMovingDuration)
                {
                    stateMachine.CurrentState = State.None;
                }
            },
            delegate () {
                // Restores what Init changed: hero used areas, aiming, and the paused arena units
                // and announcer.
                RemoveHeroUsedAreas();
                HeroesAimingEnabled = true;
                ArenaUnitsManager.Instance.Resume();
                AnnouncerManager.Instance.Resume();
            });

            stateMachine.CurrentState = State.None;
        }
    }

    /// <summary>
    /// Each boss hole lasts 0.1 s longer than the HUD phase; with hudDuration 1 this is 1.1.
    /// </summary>
    private float BossHoleActionDuration
    {
        get
        {
            return hudDuration + 0.1f;
        }
    }

    /// <summary>
    /// Covers the timed states from FindPosition to PostSpawn, counting bossHoleMovingDuration for
    /// both PreSpawn and PostSpawn. With every setting at 1, this gives 1 + 1 + 2 + 1 = 5 seconds.
    /// </summary>
    private float HeroWallDuration
    {
        get {
            return findPositionDuration + preSpawnWaveDuration + bossHoleMovingDuration * 2f + hudDuration;
        }
    }

    /// <summary>
    /// Clears the previous areas first, then reserves one area of the given radius at each living
    /// hero's XZ position.
    /// </summary>
    private void AddHeroUsedAreas(uint radius)
    {
        RemoveHeroUsedAreas();

        int index = 0;

        foreach (var hero in HeroesManager.Instance.AlivePlayerHeroes)
        {
            Vector3 position = hero.transform.localPosition;

            heroesUsedAreas[index] = HexManager.Instance.AddUsedArea(position.XZ(), radius);

            index++;
        }
    }

    /// <summary>
    /// Passes every slot to RemoveUsedArea and nulls it, so a second call does not remove the same
    /// area again.
    /// </summary>
    private void RemoveHeroUsedAreas()
    {
        for (int index = 0; index < heroesUsedAreas.Length; index++)
        {
            HexManager.Instance.RemoveUsedArea(heroesUsedAreas[index]);

            heroesUsedAreas[index] = null;
        }
    }

    /// <summary>
    /// Raises one hole per living hero at its XZ position, kept for HeroWallDuration.
    /// </summary>
    private void CreateHeroesHolls()
    {
        int index = 0;

        foreach (var hero in HeroesManager.Instance.AlivePlayerHeroes)
        {
            Vector3 position = hero.transform.localPosition;

            HexManager.Instance.CreateHole(position.XZ(), heroWallRadius, 0, heroWallHeight, HeroWallDuration, heroWallMovingDuration);

            index++;
        }
    }

    /// <summary>
    /// Write-only; sets the flag on every hero alive at the moment of the call.
    /// </summary>
    private bool HeroesAimingEnabled
    {
        set
        {
            foreach (var hero in HeroesManager.Instance.AlivePlayerHeroes)
            {
                hero.AimingEnabled = value;
            }
        }
    }

    /// <summary>
    /// Averages the living heroes' local positions, or returns the origin when there are none. For
    /// example, heroes at (0,0,0) and (4,0,2) average to (2,0,1) before XZ is taken.
    /// </summary>
    private Vector2 HeroesCenterPosition
    {
        get
        {
            Vector3 position = Vector3.zero;
            int count = 0;

            foreach (var hero in HeroesManager.Instance.AlivePlayerHeroes)
            {
                position += hero.transform.localPosition;
                count++;
            }

            if (count > 0)
            {
                position /= count;
            }

            return position.XZ();
        }
    }

    private enum State
    {
        None,
        Init,
        FindPosition,
        PreSpawnWave,
        NoBoss,
        PreSpawn,
        Hud,
        Spawn,
        PostSpawn,
    }
}
