/*
 * Runs the scene's game flow. Init creates two Cinemachine target groups and eight virtual cameras
 * from prefabs, then registers the None, Menu, Prepare, Started and Finished states on a state
 * machine whose callbacks reset, start, pause and query the other scene managers. Update drives
 * that machine on frames with non-zero delta time, so checks such as the Prepare readiness test
 * and the Started game-over test run only while time advances. The state callbacks share the
 * target group weights, heroesCount and the repeating-wave coroutine, and ClearGame is their
 * common reset. The game mode must be chosen while in None or Menu, because Prepare reads it to
 * size and place the heroes.
 */
using System;
using System.Linq;
using UnityEngine;
using Cinemachine;
using TiltFive;
using CustomAttributes;
using VELTENOR.Entities;

/// <summary>
/// Main scene manager
/// </summary>
public sealed class GameManager : SceneSingletonBehaviour<GameManager> {

    #region Configuration

    /// <summary>
    /// List of game cameras
    /// </summary>
    [Header("Cinemachine Virtual Camera prefabs"), SerializeField]
    private CinemachineVirtualCamera mainMenuTiltCameraPrefab;
    [SerializeField]
    private CinemachineVirtualCamera mainMenuMonitorCameraPrefab;
    [SerializeField]
    private CinemachineVirtualCamera controlsMenuTiltCameraPrefab;
    [SerializeField]
    private CinemachineVirtualCamera controlsMenuMonitorCameraPrefab;
    /// <summary>
    /// The first-player and second-player game prefabs become the cameras enabled in Started. Init
    /// points the follower on each tilt one at the CamerasManager tilt camera.
    /// </summary>
    [SerializeField]
    private CinemachineVirtualCamera firstPlayerGameCameraTiltPrefab;
    [SerializeField]
    private CinemachineVirtualCamera firstPlayerGameCameraMonitorPrefab;
    [SerializeField]
    private CinemachineVirtualCamera secondPlayerGameCameraTiltPrefab;
    [SerializeField]
    private CinemachineVirtualCamera secondPlayerGameCameraMonitorPrefab;

    /// <summary>
    /// Target group
    /// </summary>
    [SerializeField]
    private CinemachineTargetGroup targetGroupPrefab;

    /// <summary>
    /// Floors
    /// </summary>
    [Header("Floor config"), SerializeField, Expand(true, false, new string[] { "type" })]
    private HexDrawingTypeInfo[] floors;

    /// <summary>
    /// Waves configs
    /// </summary>
    [Header("Wave configs"), SerializeField]
    private HexWaveConfig menuWaveConfig;
    /// <summary>
    /// Seconds between waves while the menu is shown. It is passed as the repeat interval to
    /// StartRepeatingWave, whose first wave fires at once.
    /// </summary>
    [SerializeField]
    private float menuWaveRepeatTime;
    [SerializeField]
    private HexWaveConfig controlsWaveConfig;
    /// <summary>
    /// Seconds between waves during Prepare, used the same way as menuWaveRepeatTime.
    /// </summary>
    [SerializeField]
    private float controlsWaveRepeatTime;

    /// <summary>
    /// Music
    /// </summary>
    [Header("Music"), SerializeField]
    private AudioClip[] menuMusicAudioClip;
    /// <summary>
    /// As with the menu list, one clip is picked at random for each request through
    /// GameMusicAudioClip. A null or empty array yields a null clip.
    /// </summary>
    [SerializeField]
    private AudioClip[] gameMusicAudioClip;

    #endregion

    #region Constants

    /// <summary>
    /// Tags
    /// </summary>
    [Header("Tags"), SerializeField, TagAsString]
    private string virtualCamerasRootTag = "";

    #endregion

    #region Variables

    /// <summary>
    /// Cameras
    /// </summary>
    private CinemachineVirtualCamera mainMenuTiltCamera;
    /// <summary>
    /// Instances made from the prefabs in Init. All start inactive, and each state's onStart
    /// switches on the set it needs and switches the others off.
    /// </summary>
    private CinemachineVirtualCamera mainMenuMonitorCamera;
    private CinemachineVirtualCamera controlsMenuTiltCamera;
    private CinemachineVirtualCamera controlsMenuMonitorCamera;
    private CinemachineVirtualCamera firstPlayerGameTiltCamera;
    private CinemachineVirtualCamera firstPlayerGameMonitorCamera;
    private CinemachineVirtualCamera secondPlayerGameTiltCamera;
    private CinemachineVirtualCamera secondPlayerGameMonitorCamera;

    /// <summary>
    /// Target groups
    /// </summary>
    private CinemachineTargetGroup[] targetGroups = new CinemachineTargetGroup[2];

    /// <summary>
    /// Game state machine
    /// </summary>
    private StateMachine<GameState> stateMachine = new StateMachine<GameState>();

    /// <summary>
    /// Wave repeating
    /// </summary>
    private Coroutine coRepeatWave;
    /// <summary>
    /// Hold the config and interval last passed to StartRepeatingWave. The repeating callback reads
    /// repeatWaveConfig on every tick.
    /// </summary>
    private HexWaveConfig repeatWaveConfig;
    private float repeatWaveTime;

    /// <summary>
    /// Heroes count
    /// </summary>
    private uint heroesCount = 1;

    /// <summary>
    /// Coop players count
    /// </summary>
    public uint coopPlayerCount = 2;

    /// <summary>
    /// Game mode
    /// </summary>
    private ModeType currentGameMode;

    /// <summary>
    /// Pause
    /// </summary>
    private float timeScale = 1.0f;
    /// <summary>
    /// Set by Pause and cleared by Resume and ClearGame. While it is set, TimeScale stores new
    /// values without touching Time.timeScale.
    /// </summary>
    private bool paused;

    /// <summary>
    /// GC collecting
    /// </summary>
    private const float gcCollectInterval = 5.0f;
    /// <summary>
    /// Unscaled time of the last collection by TryGcCollet. It starts at zero, so a call within the
    /// first five seconds of unscaled time does nothing.
    /// </summary>
    private float lastGcCollectTime;

    #endregion

    #region Properties

    /// <summary>
    /// Current target group
    /// </summary>
    public CinemachineTargetGroup FirstCameraTargetGroup { get { return targetGroups[0]; } }

    #endregion

    #region Initialization and deinitialization (public section)

    /// <summary>
    /// Initialize
    /// </summary>
    protected override void Init() {

        // Get virtual camera root
        Transform virtualCamerasRoot = GameObject.FindGameObjectWithTag(virtualCamerasRootTag).transform;

        // Create virtual cameras
        for (int i = 0; i < targetGroups.Length; ++i) {

            // Create target group
            targetGroups[i] = Instantiate(targetGroupPrefab, virtualCamerasRoot, false);
            // Four target slots per group, one for each hero index from 0 to 3. The loop below
            // fills every slot.
            targetGroups[i].m_Targets = new CinemachineTargetGroup.Target[4];

            // Setup target group
            for (int j = 0; j < 4; ++j) {
                // Each hero is dereferenced right away, so GetHero must return an object for all
                // four indices when Init runs.
                var hero = SceneSingletonBehaviour<HeroesManager>.Instance.GetHero(j);
                targetGroups[i].m_Targets[j].target = hero.transform;
                targetGroups[i].m_Targets[j].radius = hero.Config.Radius;
                // A zero weight leaves a hero out of the group's framing until some state raises
                // it.
                targetGroups[i].m_Targets[j].weight = 0.0f;
            }
        }

        // Create cameras (main menu)
        mainMenuTiltCamera = Instantiate(mainMenuTiltCameraPrefab, virtualCamerasRoot, false);
        mainMenuTiltCamera.gameObject.SetActive(false);
        mainMenuTiltCamera.Follow = targetGroups[0].transform;
        mainMenuTiltCamera.LookAt = targetGroups[0].transform;
        // Menu tilt cameras follow the main camera, while the game tilt cameras follow the
        // CamerasManager tilt camera.
        mainMenuTiltCamera.GetComponent<TargetObjectFollower>().target = Camera.main.transform;

        mainMenuMonitorCamera = Instantiate(mainMenuMonitorCameraPrefab, virtualCamerasRoot, false);
        mainMenuMonitorCamera.gameObject.SetActive(false);
        mainMenuMonitorCamera.Follow = targetGroups[0].transform;
        mainMenuMonitorCamera.LookAt = targetGroups[0].transform;

        // Create cameras (controls)
        controlsMenuTiltCamera = Instantiate(controlsMenuTiltCameraPrefab, virtualCamerasRoot, false);
        controlsMenuTiltCamera.gameObject.SetActive(false);
        controlsMenuTiltCamera.Follow = targetGroups[0].transform;
        controlsMenuTiltCamera.LookAt = targetGroups[0].transform;
        controlsMenuTiltCamera.GetComponent<TargetObjectFollower>().target = Camera.main.transform;

        controlsMenuMonitorCamera = Instantiate(controlsMenuMonitorCameraPrefab, virtualCamerasRoot, false);
        controlsMenuMonitorCamera.gameObject.SetActive(false);
        controlsMenuMonitorCamera.Follow = targetGroups[0].transform;
        controlsMenuMonitorCamera.LookAt = targetGroups[0].transform;

        // Create cameras (first player game)
        firstPlayerGameTiltCamera = Instantiate(firstPlayerGameCameraTiltPrefab, virtualCamerasRoot, false);
        firstPlayerGameTiltCamera.gameObject.SetActive(false);
        firstPlayerGameTiltCamera.Follow = targetGroups[0].transform;
        firstPlayerGameTiltCamera.LookAt = targetGroups[0].transform;
        firstPlayerGameTiltCamera.GetComponent<TargetObjectFollower>().target = SceneSingletonBehaviour<CamerasManager>.Instance.tiltCamera.transform;

        firstPlayerGameMonitorCamera = Instantiate(firstPlayerGameCameraMonitorPrefab, virtualCamerasRoot, false);
        firstPlayerGameMonitorCamera.gameObject.SetActive(false);
        firstPlayerGameMonitorCamera.Follow = targetGroups[0].transform;
        firstPlayerGameMonitorCamera.LookAt = targetGroups[0].transform;

        // Create cameras (second player game)
        secondPlayerGameTiltCamera = Instantiate(secondPlayerGameCameraTiltPrefab, virtualCamerasRoot, false);
        secondPlayerGameTiltCamera.gameObject.SetActive(false);
        // The second-player pair frames targetGroups[1], which Started weights to hero 1 alone.
        secondPlayerGameTiltCamera.Follow = targetGroups[1].transform;
        secondPlayerGameTiltCamera.LookAt = targetGroups[1].transform;
        secondPlayerGameTiltCamera.GetComponent<TargetObjectFollower>().target = SceneSingletonBehaviour<CamerasManager>.Instance.tiltCamera.transform;

        secondPlayerGameMonitorCamera = Instantiate(secondPlayerGameCameraMonitorPrefab, virtualCamerasRoot, false);
        secondPlayerGameMonitorCamera.gameObject.SetActive(false);
        secondPlayerGameMonitorCamera.Follow = targetGroups[1].transform;
        secondPlayerGameMonitorCamera.LookAt = targetGroups[1].transform;

        // Setup tilt game boards monitoring
        if (SceneSingletonBehaviour<CamerasManager>.Instance.firstPlayerTiltGameBoard != null) {
            // Each board follows the group for its own player. A board that is null is left alone.
            SceneSingletonBehaviour<CamerasManager>.Instance.firstPlayerTiltGameBoard.GetComponent<TargetObjectFollower>().target = targetGroups[0].transform;
        }
        if (SceneSingletonBehaviour<CamerasManager>.Instance.secondPlayerTiltGameBoard != null) {
            SceneSingletonBehaviour<CamerasManager>.Instance.secondPlayerTiltGameBoard.GetComponent<TargetObjectFollower>().target = targetGroups[1].transform;
        }

        // Add states
        stateMachine.AddState(GameState.None);
        // None is registered and made current before any other state, so the machine starts in
        // None, where CurrentGameMode can still be set.
        stateMachine.CurrentState = GameState.None;

        stateMachine.AddState(GameState.None, isTransitionPossible: () => {
            // This condition holds only while the current state is already None.
            return CurrentGameState == GameState.None;
        });

        // Menu onStart resets the arena, starts the repeating menu waves and shows one hero framed
        // by both groups. Its onStop stops the waves.
        stateMachine.AddState(GameState.Menu, onStart: () => {

            // Clear game
            ClearGame();

            // Start waves
            StartRepeatingWave(Vector3.zero, ref menuWaveConfig, menuWaveRepeatTime);

            // Destroy heroes
            for (int i = 0; i < 4; ++i) {
                // All four slots are emptied and their weights zeroed before hero 0 is made again,
                // so nothing left over from a previous game is framed.
                SceneSingletonBehaviour<HeroesManager>.Instance.DestroyHero(i);
                targetGroups[0].m_Targets[i].weight = 0.0f;
                targetGroups[1].m_Targets[i].weight = 0.0f;
            }

            // Create hero
            var hero = SceneSingletonBehaviour<HeroesManager>.Instance.InstantiateHero(0, SceneSingletonBehaviour<HeroesManager>.Instance.GetDefaultHeroPosition(0));
            // The menu hero is only on display and takes no input.
            hero.CurrentAction = HeroAction.NonInteractive;

            // In the menu, both groups frame only hero 0.
            targetGroups[0].m_Targets[0].weight = 1.0f;
            targetGroups[1].m_Targets[0].weight = 1.0f;

            // Setup cameras
            mainMenuTiltCamera.gameObject.SetActive(true);
            mainMenuMonitorCamera.gameObject.SetActive(true);
            controlsMenuTiltCamera.gameObject.SetActive(false);
            controlsMenuMonitorCamera.gameObject.SetActive(false);
            firstPlayerGameTiltCamera.gameObject.SetActive(false);
            firstPlayerGameMonitorCamera.gameObject.SetActive(false);
            secondPlayerGameTiltCamera.gameObject.SetActive(false);
            secondPlayerGameMonitorCamera.gameObject.SetActive(false);

            // Run logo animation
            SceneSingletonBehaviour<LogoManager>.Instance.PrepareToStart();

            // Setup menu music
            SceneSingletonBehaviour<AudioManager>.Instance.StopAllMusic();
            // The current music is replaced by a random menu clip, with no fade.
            SceneSingletonBehaviour<AudioManager>.Instance.PlayMusic((int)AudioManager.MusicTracks.Base, MenuMusicAudioClip);

            // Disable additional pads
            for (int i = AutoSingletonBehaviour<PadsManager>.Instance.Service.PadsCount - 1; i >= 1; --i) {
                // Counts down from the last pad to index 1 and leaves pad 0 connected. With three
                // pads, pads 2 and 1 are disconnected in that order.
                AutoSingletonBehaviour<PadsManager>.Instance.Service.DisconnectPad(i);
            }

        }, onStop: () => {

            // Stop if it is running
            StopRepeatingWave();

        }, isTransitionPossible: () => {
            // This condition holds from every current state except Menu.
            return stateMachine.CurrentState != GameState.Menu;
        });

        // Prepare places the heroes for the chosen mode and shows the controls HUD and the
        // arsenal. Its onUpdate waits until every alive hero is armed and, in Td, standing away
        // from the bunker.
        stateMachine.AddState(GameState.Prepare, onStart: () => {

            // Clear game
            ClearGame();

            // Close active windows
            SceneSingletonBehaviour<MenuManager>.Instance.CloseAll();

            // Start waves
            StartRepeatingWave(Vector3.zero, ref controlsWaveConfig, controlsWaveRepeatTime);

            // Run logo animation
            SceneSingletonBehaviour<LogoManager>.Instance.PrepareToFinish();

            // Destroy heroes
            for (int i = 0; i < 4; ++i) {
                // Heroes are rebuilt from scratch for the chosen mode, so the menu hero is
                // destroyed here as well.
                SceneSingletonBehaviour<HeroesManager>.Instance.DestroyHero(i);
                targetGroups[0].m_Targets[i].weight = 0.0f;
                targetGroups[1].m_Targets[i].weight = 0.0f;
            }

            // Create heroes
            heroesCount = CurrentGameMode == ModeType.Coop ? coopPlayerCount : 1;

            // The loop runs from PlayerIndex.One through heroesCount cast to PlayerIndex,
            // inclusive. It therefore depends on that enum's numeric values lining up with player
            // counts.
            for (var i = TiltFive.PlayerIndex.One; i <= (TiltFive.PlayerIndex)heroesCount; ++i) {
                SceneSingletonBehaviour<TiltFivePlayerMonitor>.Instance.MonitorPlayer(i);
            }

            // Coop heroes use the coop spawn positions. In other modes, each index gets the
            // regular default position.
            for (int i = 0; i < heroesCount; ++i) {
                var hero = SceneSingletonBehaviour<HeroesManager>.Instance.InstantiateHero(i,
                    CurrentGameMode == ModeType.Coop ? 
                    SceneSingletonBehaviour<HeroesManager>.Instance.GetDefaultCoopHeroPosition(i) : 
                    SceneSingletonBehaviour<HeroesManager>.Instance.GetDefaultHeroPosition(i));

                // Aiming stays off until Started begins. Moving is held off here and released by
                // the delayed call below.
                hero.AimingEnabled = false;
                hero.MovingEnabled = false;
                hero.CurrentAction = HeroAction.Idle;
                // Resurrection is enabled only in Coop.
                hero.ResurrectEnabled = CurrentGameMode == ModeType.Coop;

                // In Prepare both groups frame every created hero, so each camera shows the whole
                // team.
                targetGroups[0].m_Targets[i].weight = 1.0f;
                targetGroups[1].m_Targets[i].weight = 1.0f;
            }

            // Moving is switched on 0.1 seconds later for each of the heroesCount heroes.
            InvokeTools.Invoke(this, () => {
                for (int i = 0; i < heroesCount; ++i) {
                    SceneSingletonBehaviour<HeroesManager>.Instance.GetHero(i).MovingEnabled = true;
                }
            }, 0.1f);

            // Setup cameras
            controlsMenuTiltCamera.gameObject.SetActive(true);
            controlsMenuMonitorCamera.gameObject.SetActive(true);
            mainMenuTiltCamera.gameObject.SetActive(false);
            mainMenuMonitorCamera.gameObject.SetActive(false);
            firstPlayerGameTiltCamera.gameObject.SetActive(false);
            firstPlayerGameMonitorCamera.gameObject.SetActive(false);
            secondPlayerGameTiltCamera.gameObject.SetActive(false);
            secondPlayerGameMonitorCamera.gameObject.SetActive(false);

            // Start arsenal
            SceneSingletonBehaviour<ArsenalManager>.Instance.StartArsenal();

            // Update HUD
            SceneSingletonBehaviour<HudManager>.Instance.Resume();
            SceneSingletonBehaviour<HudManager>.Instance.ShowControlsHud();

            // Setup pads
            if (AutoSingletonBehaviour<PadsManager>.Instance.Service.PadsCount != heroesCount) {
                // Pads are requested only when the connected count differs from heroesCount. The
                // completion callback is empty.
                AutoSingletonBehaviour<PadsManager>.Instance.Service.RequestPads((int)heroesCount, delegate { });
            }

        }, onUpdate: () => {

            // Both flags start true and are ANDed once per alive hero, so with no alive heroes the
            // check passes on the first update.
            bool weaponEquiped = true;
            bool heroFarEnough = true;
            // In Td the threshold is the floored bunker radius plus 0.514, squared, so it can be
            // compared with squared XZ distances. For a radius of 2.7 that is 2.514 squared, about
            // 6.32, so a hero 2.6 away (6.76) passes. Outside Td the threshold is -1, which every
            // squared distance exceeds.
            float minAllowedDistance = CurrentGameMode == ModeType.Td ? Mathf.Pow(Mathf.Floor(SceneSingletonBehaviour<TdManager>.Instance.Bunker.Radius) + 0.514f, 2) : -1;

            // Check conditions
            foreach (var hero in SceneSingletonBehaviour<HeroesManager>.Instance.AlivePlayerHeroes) {

                // Check weapon
                weaponEquiped &= (hero.GetWeapon() != null);

                // Check distance
                heroFarEnough &= MathTools.XZ(hero.transform.localPosition).sqrMagnitude > minAllowedDistance;
            }

            // Switch to next state if all conditions are met
            if (weaponEquiped & heroFarEnough) {
                // Setting the property moves the machine on to Started, whose condition accepts
                // the move only from Prepare.
                CurrentGameState = GameState.Started;
            }

        }, onStop: () => {

            // Stop waves
            StopRepeatingWave();

            // Hide arsenal
            SceneSingletonBehaviour<ArsenalManager>.Instance.FinishArsenal();

        });

        // Declared here so that all the Started callbacks share it. Started's onStart assigns it
        // according to the mode, and onUpdate and onStop call it, so they rely on onStart having
        // set it. onStop saves the game only when Started is left before this test reports the
        // game as over.
        System.Func<bool> IsGameFinished = null;

        // Started unlocks aiming, resumes the gameplay managers and chooses a game-over test for
        // the current mode.
        stateMachine.AddState(GameState.Started, onStart: () => {

            // Enable target group weights
            for (int i = 0; i < heroesCount; ++i) {
                // Group 0 keeps only hero 0 and group 1 keeps only hero 1. With one hero, slot 0
                // of group 1 drops to zero, which leaves group 1 with no weight at all.
                targetGroups[0].m_Targets[i].weight = i == 0 ? 1.0f : 0.0f;
                targetGroups[1].m_Targets[i].weight = i == 1 ? 1.0f : 0.0f;
            }

            // Setup cameras
            var spectatedPlayerIndex = TiltFiveManager2.Instance.spectatorSettings.spectatedPlayer;

            firstPlayerGameTiltCamera.gameObject.SetActive(true);
            // The first monitor camera is shown outside Coop, or in Coop when player One is
            // spectated. The second is shown only in Coop with player Two spectated.
            firstPlayerGameMonitorCamera.gameObject.SetActive(CurrentGameMode != ModeType.Coop || spectatedPlayerIndex == TiltFive.PlayerIndex.One);

            // The second tilt camera runs only in Coop, where a second hero exists.
            secondPlayerGameTiltCamera.gameObject.SetActive(CurrentGameMode == ModeType.Coop);
            secondPlayerGameMonitorCamera.gameObject.SetActive(CurrentGameMode == ModeType.Coop && spectatedPlayerIndex == TiltFive.PlayerIndex.Two);

            mainMenuTiltCamera.gameObject.SetActive(false);
            mainMenuMonitorCamera.gameObject.SetActive(false);
            controlsMenuTiltCamera.gameObject.SetActive(false);
            controlsMenuMonitorCamera.gameObject.SetActive(false);

            // Unlock hero controls
            foreach (var hero in SceneSingletonBehaviour<HeroesManager>.Instance.AlivePlayerHeroes) {
                // Aiming, held off since Prepare, is now turned on for every alive hero.
                hero.AimingEnabled = true;
            }

            // Set ready to fight announcement
            SceneSingletonBehaviour<AnnouncerManager>.Instance.Resume();

            // Update HUD
            SceneSingletonBehaviour<HudManager>.Instance.HideControlsHud();
            SceneSingletonBehaviour<HudManager>.Instance.ShowGameHud();

            // Play game effects
            SceneSingletonBehaviour<EffectsManager>.Instance.Resume();

            // Start-up zombies waves
            SceneSingletonBehaviour<ZombiesWavesManager>.Instance.Resume();

            // Start-up bonuses
            SceneSingletonBehaviour<BonusesManager>.Instance.Resume();

            // Start-up arena units
            SceneSingletonBehaviour<ArenaUnitsManager>.Instance.Resume();

            // Start-up perks
            SceneSingletonBehaviour<PerksManager>.Instance.Resume();

            // Start-up game events
            SceneSingletonBehaviour<GameEventsManager>.Instance.Resume();

            // Start-up game staistic
            SceneSingletonBehaviour<GameStatisticManager>.Instance.Resume();

            // Start-up waves
            SceneSingletonBehaviour<ZombiesWavesManager>.Instance.StarAutoWave();

            // Resume arsenal
            SceneSingletonBehaviour<ArsenalManager>.Instance.Resume();

            // Setup game music
            SceneSingletonBehaviour<AudioManager>.Instance.StopAllMusic();
            // The menu music is replaced by a random game clip that fades in over 2 seconds.
            SceneSingletonBehaviour<AudioManager>.Instance.PlayMusic((int)AudioManager.MusicTracks.Base, GameMusicAudioClip, fadeDuration: 2.0f);

            // Play camera monitoring
            SceneSingletonBehaviour<TiltFivePlayerMonitor>.Instance.Resume();

            // Setup controllers by game mode
            switch (CurrentGameMode) {
                case ModeType.Survival: {

                    // Set target to heroes
                    SceneSingletonBehaviour<SystemsManager>.Instance.ZombiesTargetsSystem.TargetType = ZombieTargetType.Heroes;

                    // Define game over event
                    IsGameFinished = () => {
                        // Survival has a single hero, so one dead player hero ends the game.
                        return SceneSingletonBehaviour<HeroesManager>.Instance.DeadPlayerHeroes.Count() == 1;
                    };

                    break;
                }

                case ModeType.Coop: {

                    // Set target to heroes
                    SceneSingletonBehaviour<SystemsManager>.Instance.ZombiesTargetsSystem.TargetType = ZombieTargetType.Heroes;

                    // Define game over event
                    IsGameFinished = () => {

                        int count = 0;

                        // Dead heroes are counted one by one. Coop ends only when the count equals
                        // heroesCount, for example when both of two heroes are dead.
                        foreach (var hero in SceneSingletonBehaviour<HeroesManager>.Instance.DeadPlayerHeroes) {
                            ++count;
                        }

                        return count == heroesCount;
                    };

                    break;
                }

                // Td builds the bunker from hero 0's state info, passing null if hero 0 is
                // missing. Zombies then target the bunker instead of the heroes, and the game ends
                // once the bunker is no longer alive.
                case ModeType.Td: {

                    // Instantiate bunker
                    SceneSingletonBehaviour<TdManager>.Instance.InstantiateBunker(SceneSingletonBehaviour<HeroesManager>.Instance.GetHero(0)?.HeroStateInfo);

                    // Set target to bunker
                    SceneSingletonBehaviour<SystemsManager>.Instance.ZombiesTargetsSystem.TargetType = ZombieTargetType.Bunker;

                    // Define game over event
                    IsGameFinished = () => {
                        return !SceneSingletonBehaviour<TdManager>.Instance.Bunker.IsAlive;
                    };

                    break;
                }
            }

        }, onUpdate: () => {

            // Check game is finished
            if (IsGameFinished()) {
                // Finished accepts this move only from Started, which is the current state here.
                stateMachine.CurrentState = GameState.Finished;
            }

        }, onStop: () => {

            // Save game state
            if (!IsGameFinished()) SaveTools.Save();

            // Stop all sound
            SceneSingletonBehaviour<AudioManager>.Instance.StopAllSound();

        }, isTransitionPossible: () => {
            // This condition holds only while the current state is Prepare.
            return stateMachine.CurrentState == GameState.Prepare;
        });

        // Finished freezes the arena where it stands and opens the result menu. Its onStop resumes
        // the hex manager and clears the game.
        stateMachine.AddState(GameState.Finished, onStart: () => {

            // Stop game managers
            SceneSingletonBehaviour<HudManager>.Instance.Pause();
            SceneSingletonBehaviour<HudManager>.Instance.Reset();
            SceneSingletonBehaviour<AnnouncerManager>.Instance.Pause();
            SceneSingletonBehaviour<AnnouncerManager>.Instance.Reset();
            SceneSingletonBehaviour<EffectsManager>.Instance.Pause();
            // HexManager is paused only here. This state's onStop resumes it before ClearGame
            // resets it.
            SceneSingletonBehaviour<HexManager>.Instance.Pause();
            SceneSingletonBehaviour<ZombiesWavesManager>.Instance.Pause();
            SceneSingletonBehaviour<BonusesManager>.Instance.Pause();
            SceneSingletonBehaviour<ArenaUnitsManager>.Instance.Pause();
            SceneSingletonBehaviour<PerksManager>.Instance.Pause();
            SceneSingletonBehaviour<GameStatisticManager>.Instance.Pause();
            SceneSingletonBehaviour<GameEventsManager>.Instance.Pause();
            SceneSingletonBehaviour<ArsenalManager>.Instance.Pause();
            SceneSingletonBehaviour<TiltFivePlayerMonitor>.Instance.Pause();
            // Monitored players are cleared so that the next Prepare can register them again.
            SceneSingletonBehaviour<TiltFivePlayerMonitor>.Instance.ClearMonitoredPlayers();

            // Force idle state for all zombies
            foreach (var zombie in SceneSingletonBehaviour<ZombiesManager>.Instance.AliveZombies) {
                // Surviving zombies, arena units, bonuses and turrets are frozen rather than
                // removed. ClearGame in onStop later resets their managers.
                zombie.EnableForceIdleState(true);
            }

            // Force idle state for all arena units
            foreach (var arenaUnit in SceneSingletonBehaviour<ArenaUnitsManager>.Instance.AliveArenaUnits) {
                arenaUnit.EnableForceIdleState(true);
            }

            // Force idle state for all bonuses
            foreach (var bonus in SceneSingletonBehaviour<BonusesManager>.Instance.AliveBonuses) {
                bonus.EnableForceIdleState(true);
            }

            // Force idle state for all turrets
            foreach (var turret in SceneSingletonBehaviour<TdManager>.Instance.AliveTurrets) {
                turret.EnableForceIdleState(true);
            }

            // Lock all heroes
            foreach (var hero in SceneSingletonBehaviour<HeroesManager>.Instance.AlivePlayerHeroes) {
                // Heroes that are still alive stop taking input.
                hero.CurrentAction = HeroAction.NonInteractive;
            }

            // Close active screens
            SceneSingletonBehaviour<MenuManager>.Instance.CloseAll();

            // Show result menu
            SceneSingletonBehaviour<MenuManager>.Instance.Show(MenuType.Result);
            // Statistics are saved after the result menu has been opened.
            SceneSingletonBehaviour<GameStatisticManager>.Instance.SaveStatistic();

        }, onStop: () => {

            // Resume hex manager
            SceneSingletonBehaviour<HexManager>.Instance.Resume();

            // Clear game
            ClearGame();

        }, isTransitionPossible: () => {
            // This condition holds only while the current state is Started.
            return stateMachine.CurrentState == GameState.Started;
        });
    }

    #endregion

    #region Update handling

    /// <summary>
    /// Update handling
    /// </summary>
    private void Update() {
        // Pause sets Time.timeScale to 0, which makes deltaTime 0, so no state's onUpdate runs
        // while the game is paused.
        if (Time.deltaTime > 0) stateMachine.Update();
    }

    #endregion

    #region Pausing

    /// <summary>
    /// Handle application pausing
    /// </summary>
    private void OnApplicationPause(bool paused) {
        // The parameter hides the paused field. Only a pause during Prepare or Started is
        // forwarded to the HUD, and regaining focus does nothing here.
        if (paused) {
            if (stateMachine.CurrentState == GameState.Prepare || stateMachine.CurrentState == GameState.Started) {
                SceneSingletonBehaviour<HudManager>.Instance.OnPausePressed();
            }
        }
    }

    #endregion

    #region Clear game

    /// <summary>
    /// Clear game state (predefined animations)
    /// </summary>
	void ClearGame() {

        // Reset pause
        paused = false;

        // Reset view
        SceneSingletonBehaviour<HudManager>.Instance.Pause();
        // Most managers are reset and then paused, so nothing runs until a state such as Started
        // resumes them. HexManager, TdManager, the projectiles and the heroes are only reset.
        SceneSingletonBehaviour<HudManager>.Instance.Reset();
        SceneSingletonBehaviour<AnnouncerManager>.Instance.Pause();
        SceneSingletonBehaviour<AnnouncerManager>.Instance.Reset();
        SceneSingletonBehaviour<EffectsManager>.Instance.Pause();
        SceneSingletonBehaviour<EffectsManager>.Instance.Reset();
        SceneSingletonBehaviour<HexManager>.Instance.Reset();

        // Create random hex drawing
        if (floors.Length > 0) {
            // The integer overload of Random.Range excludes its upper bound, so any index from 0
            // to floors.Length - 1 can be drawn. An empty array skips the drawing.
            SceneSingletonBehaviour<HexManager>.Instance.CreateDrawing(Vector2.zero, floors[UnityEngine.Random.Range(0, floors.Length)].Type);
        }

        // Setup managers
        SceneSingletonBehaviour<ZombiesManager>.Instance.Reset();
        SceneSingletonBehaviour<ZombiesWavesManager>.Instance.Reset();
        SceneSingletonBehaviour<ZombiesWavesManager>.Instance.Pause();
        SceneSingletonBehaviour<BonusesManager>.Instance.Reset();
        SceneSingletonBehaviour<BonusesManager>.Instance.Pause();
        SceneSingletonBehaviour<ArenaUnitsManager>.Instance.Reset();
        SceneSingletonBehaviour<ArenaUnitsManager>.Instance.Pause();
        SceneSingletonBehaviour<PerksManager>.Instance.Reset();
        SceneSingletonBehaviour<PerksManager>.Instance.Pause();
        SceneSingletonBehaviour<GameStatisticManager>.Instance.Reset();
        SceneSingletonBehaviour<GameStatisticManager>.Instance.Pause();
        SceneSingletonBehaviour<GameEventsManager>.Instance.Reset();
        SceneSingletonBehaviour<GameEventsManager>.Instance.Pause();
        // Goes through the property, and paused is cleared first, so Time.timeScale is really
        // reset to 1; set after the game events are finished, as OldFilm's finish halves it.
        TimeScale = 1.0f;
        // The arsenal is reset and paused here. Prepare brings it back through StartArsenal, and
        // Started resumes it.
        SceneSingletonBehaviour<ArsenalManager>.Instance.Reset();
        SceneSingletonBehaviour<ArsenalManager>.Instance.Pause();
        SceneSingletonBehaviour<TdManager>.Instance.Reset();

        // Clear projectiles
        SceneSingletonBehaviour<ProjectilesManager>.Instance.Reset();

        // Clear heroes
        SceneSingletonBehaviour<HeroesManager>.Instance.Reset();

        // Clear camera monitoring
        SceneSingletonBehaviour<TiltFivePlayerMonitor>.Instance.Pause();
        // Monitoring is paused and cleared. Prepare adds players again through MonitorPlayer.
        SceneSingletonBehaviour<TiltFivePlayerMonitor>.Instance.ClearMonitoredPlayers();

        // Restore music volume
        SceneSingletonBehaviour<AudioManager>.Instance.MasterVolume = 100.0f;

        // Restore music if it does not running at the moment
        if (!SceneSingletonBehaviour<AudioManager>.Instance.IsMusicPlaying((int)AudioManager.MusicTracks.Base)) {
            // Menu music restarts only when the base track has stopped, so music already playing
            // on that track keeps going.
            SceneSingletonBehaviour<AudioManager>.Instance.StopAllMusic();
            SceneSingletonBehaviour<AudioManager>.Instance.PlayMusic((int)AudioManager.MusicTracks.Base, MenuMusicAudioClip);
        }
    }

    /// <summary>
    /// Get random clip from the list
    /// </summary>
    private AudioClip MenuMusicAudioClip {
        get {
            // Returns null for a null or empty array. Otherwise any element can be picked, because
            // the integer upper bound of Random.Range is exclusive.
            if (menuMusicAudioClip != null && menuMusicAudioClip.Length > 0) {
                return menuMusicAudioClip[UnityEngine.Random.Range(0, menuMusicAudioClip.Length)];
            }
            return null;
        }
    }

    /// <summary>
    /// Get random clip from the list
    /// </summary>
    private AudioClip GameMusicAudioClip {
        get {
            if (gameMusicAudioClip != null && gameMusicAudioClip.Length > 0) {
                return gameMusicAudioClip[UnityEngine.Random.Range(0, gameMusicAudioClip.Length)];
            }
            return null;
        }
    }

    #endregion

    #region Properties

    /// <summary>
    /// Game mode (property)
    /// </summary>
    public ModeType CurrentGameMode {
        get { return currentGameMode; }

        set {
            // NOTE: Since modes uses different logic on managers
            // therefore actions like changing a mode should be supported.

            if (CurrentGameState == GameState.None || CurrentGameState == GameState.Menu) {
                // The mode is stored and pushed to the HUD, zombies, waves, arena units, perks,
                // statistics and input system only while in None or Menu. Prepare and the later
                // states read it.
                currentGameMode = value;

                // Apply updates
                SceneSingletonBehaviour<HudManager>.Instance.GameMode = currentGameMode;
                SceneSingletonBehaviour<ZombiesManager>.Instance.GameMode = currentGameMode;
                SceneSingletonBehaviour<ZombiesWavesManager>.Instance.GameMode = currentGameMode;
                SceneSingletonBehaviour<ArenaUnitsManager>.Instance.GameMode = currentGameMode;
                SceneSingletonBehaviour<PerksManager>.Instance.GameMode = currentGameMode;
                SceneSingletonBehaviour<GameStatisticManager>.Instance.GameMode = currentGameMode;
                SceneSingletonBehaviour<SystemsManager>.Instance.InputSystem.ModeType = currentGameMode;

            } else {
                // Outside None and Menu the new value is dropped, and only a warning is logged.
                Debug.LogWarning("Game mode can be changed only in game state: None, Menu");
            }
        }
    }

    /// <summary>
    /// Current game state
    /// </summary>
    public GameState CurrentGameState {
        // Both accessors pass straight through to the state machine's CurrentState.
        get { return stateMachine.CurrentState; }
        set { stateMachine.CurrentState = value; }
    }

    #endregion

    #region Time scale and pauese

    /// <summary>
    /// Pause current game
    /// </summary>
    public void Pause() {

        // Pause
        paused = true;
        // Only Time.timeScale is zeroed. The timeScale field is kept so that Resume can restore
        // it.
        Time.timeScale = 0.0f;

        // Pause managers
        SceneSingletonBehaviour<HudManager>.Instance.Pause();
        SceneSingletonBehaviour<TiltFivePlayerMonitor>.Instance.Pause();
    }

    /// <summary>
    /// Resume current game
    /// </summary>
    public void Resume() {

        // Unpause
        paused = false;
        // Restores the last value given to TimeScale, including one set while paused. For example,
        // Pause, then TimeScale = 0.5, then Resume leaves Time.timeScale at 0.5.
        Time.timeScale = TimeScale;

        // Resume managers
        SceneSingletonBehaviour<HudManager>.Instance.Resume();
        SceneSingletonBehaviour<TiltFivePlayerMonitor>.Instance.Resume();
    }

    /// <summary>
    /// Time scale
    /// </summary>
    public float TimeScale {
        get {
            return timeScale;
        }

        set {
            timeScale = value;

            // While paused, the new scale is only stored, so Time.timeScale stays at 0 until
            // Resume.
            if (!paused) {
                Time.timeScale = timeScale;
            }
        }
    }

    #endregion

    #region Debug

    /// <summary>
    /// Garbage collector collecting
    /// </summary>
    public void TryGcCollet() {
        // Unscaled time keeps the throttle working while Time.timeScale is 0. If the last run was
        // at 10 s, a call at 13 s is skipped and a call at 15 s runs.
        if (Time.unscaledTime - lastGcCollectTime >= gcCollectInterval) {
            Resources.UnloadUnusedAssets();
            GC.Collect();

            lastGcCollectTime = Time.unscaledTime;
        }
    }

    #endregion

    #region Wave

    /// <summary>
    /// Check that wave is repeating
    /// </summary>
    private bool IsWaveRepeating { get { return coRepeatWave != null; } }


    /// <summary>
    /// Start repeating wave
    /// </summary>
    private void StartRepeatingWave(Vector3 position, ref HexWaveConfig config, float repeatTime) {
        // A call made while a wave is already repeating changes nothing, even if it passes a
        // different config or interval.
        if (!IsWaveRepeating) {

            repeatWaveTime = repeatTime;
            repeatWaveConfig = config;
            // The first wave fires with no delay, then once every repeatWaveTime seconds, and each
            // wave is created at the origin.
            coRepeatWave = InvokeTools.InvokeRepeating(this, () => {
                SceneSingletonBehaviour<HexManager>.Instance.CreateWave(Vector2.zero, ref repeatWaveConfig);
            }, 0.0f, repeatWaveTime);
        }
    }

    /// <summary>
    /// Stop repeating wave
    /// </summary>
    private void StopRepeatingWave() {
        if (IsWaveRepeating) {
            StopCoroutine(coRepeatWave);
        }

        // The handle is cleared even when no wave was running, so the next StartRepeatingWave can
        // start a fresh coroutine.
        coRepeatWave = null;
    }

    #endregion
}
