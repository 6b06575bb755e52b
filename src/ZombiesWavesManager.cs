/*
 * Runs zombie spawning in timed waves for the scene. An automatic wave cycles through Prepare, an
 * optional BossSpawn, Start and Finish using the active mode's config, taking the next "Wave"
 * entry at each Finish, while queued additional waves run one at a time from the head of a list
 * beside it. Update ticks both while unpaused and while game time moves. Spawn points are gathered
 * by tag in Init, and the bossSpawning flag holds any wave in Prepare while another wave's boss
 * spawn is running.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public sealed class ZombiesWavesManager : SceneSingletonBehaviour<ZombiesWavesManager>
{
	#region variables
	/// <summary>
	/// Auto waves are found by this prefix plus their index, e.g. "Wave3", and only names starting
	/// with it count toward maxWavesCount.
	/// </summary>
	private const string waveNamePrefix = "Wave";

	[Header("Tags")]
	[SerializeField, CustomAttributes.TagAsString]
	private string spawnPointTag = "";
	/// <summary>
	/// Starts paused, so no wave ticks until Resume.
	/// </summary>
	[SerializeField, CustomAttributes.ReadOnly]
	private bool paused = true;
	/// <summary>
	/// One XZ position per spawn point type; a later tagged object of the same type overwrites an
	/// earlier one.
	/// </summary>
	private Dictionary<SpawnPointType, Vector2> spawnPoints = new Dictionary<SpawnPointType, Vector2>();

	[Header("Zombies waves configs")]
	[SerializeField]
	private ZombiesWavesConfig survivalWaveConfig;
	[SerializeField]
	private ZombiesWavesConfig tdWaveConfig;
	[SerializeField]
	private ZombiesWavesConfig coopWaveConfig;
	
	[Header("Skip cooldown options")]
	[SerializeField]
	private int zombiesToSkipCooldown = 0;
	[SerializeField]
	private float cooldownSkipTime = 0f;
	
	[Header("Dev")]
	[SerializeField]
	private RunningWave autoWave;
	/// <summary>
	/// Queue of additional waves; only the head is ticked, and its Finish removes it.
	/// </summary>
	[SerializeField, CustomAttributes.ReadOnly]
	private List<RunningWave> additionalWaves;
	[SerializeField, CustomAttributes.ReadOnly]
	private int passedWavesCount;
	[SerializeField, CustomAttributes.ReadOnly]
	private int maxWavesCount;

	private ZombiesWavesConfig configs;
	
	public enum State
	{
		None,
		Prepare,
		BossSpawn,
		Start,
		Finish
	}
	/// <summary>
	/// One wave run with its own state machine, config entry and per-type spawn counts. The same
	/// class serves the endlessly advancing auto wave and the one-shot additional waves, which
	/// register different state actions.
	/// </summary>
	[Serializable]
	private class RunningWave
	{
		[SerializeField, CustomAttributes.ReadOnly]
		private int index = -1;
		[SerializeField, CustomAttributes.ReadOnly]
		private string name = string.Empty;
		/// <summary>
		/// Seconds spent in the current state, summed from scaled deltaTime.
		/// </summary>
		[SerializeField, CustomAttributes.ReadOnly]
		internal float stateTime = 0f;

		private ZombiesWaveInfo info;
		internal ZombiesWaveInfo Info => info;
		
		internal int Index => index;
		internal string Name => name;

		
		internal StateMachine<State> stateMachine = new StateMachine<State>();
		/// <summary>
		/// Successful spawns per type; it holds a key for every ZombieType, which the increment in
		/// Spawn relies on.
		/// </summary>
		private Dictionary<ZombieType, int> spawnedZombies = new Dictionary<ZombieType, int>();

		/// <summary>
		/// Keys are copied to a list because writing through the indexer while enumerating Keys
		/// would break the enumeration.
		/// </summary>
		internal void Reset()
		{
			stateMachine.CurrentState = State.None;

			index = -1;
			info = null;
			name = string.Empty;

			var zombieTypes = spawnedZombies.Keys.ToList();
			foreach (var zombieType in zombieTypes)
			{
				spawnedZombies[zombieType] = 0;
			}
		}

		/// <summary>
		/// Each zombie goes to a random spawn point type from the wave's list, offset up to 0.5 on
		/// each axis; only non-null results are counted, so the Start update tries failed spawns
		/// again on later frames.
		/// </summary>
		internal void Spawn(ZombieType type, int count)
		{
			for (var i = 0; i < count; i++)
			{
				var spawnType = info.SpawnPoints[UnityEngine.Random.Range(0, info.SpawnPoints.Length)];
				var zombie = ZombiesManager.Instance.InstantiateZombie(type,
					ZombiesWavesManager.Instance.spawnPoints[spawnType] + new Vector2(UnityEngine.Random.value - 0.5f, UnityEngine.Random.value - 0.5f));
				if (zombie != null)
				{
					spawnedZombies[type]++;
				}
			}
		}
		private void InitAutoWaveWithIndex(int newIndex)
		{
			index = newIndex;
			name = waveNamePrefix + index;
			info = Array.Find(ZombiesWavesManager.Instance.configs.Waves, value => value.Name == name);
			// If "WaveN" is missing, the middle entry is tried instead: with 10 wave entries,
			// Wave5; info may still be null.
			if (info == null)
			{
				Debug.Log(string.Format("Not found ZombiesWaveInfo with name {0} try use average index", name));
				index = Mathf.RoundToInt(0.5f * (ZombiesWavesManager.Instance.configs.Waves).Length);
				name = waveNamePrefix + index;
				info = Array.Find(ZombiesWavesManager.Instance.configs.Waves, value => value.Name == name);
			}

			var zombieTypes = spawnedZombies.Keys.ToList();
			foreach (var zombieType in zombieTypes)
			{
				spawnedZombies[zombieType] = 0;
			}
		}

		/// <summary>
		/// Spawns all of Wave0's zombies at once on a ring of radius 23 to 24 around the origin at
		/// yaw 108 to 360 degrees, runs its prepare, start and finish actions straight away, then
		/// sets up Wave1 in Prepare with one wave counted as passed.
		/// </summary>
		internal void StarAutoWave()
		{
			Reset();
			InitAutoWaveWithIndex(0);
			if (info != null)
			{
				ZombiesWavesManager.Instance.configs.ActionsOnPrepareEeveryWave.ApplyActions();
				info.ActionsOnPrepare.ApplyActions();
				foreach (var zombieCountInfo in info.Zombies)
				{
					for (var i = 0; i < zombieCountInfo.Count; i++)
					{
						var originDirection = Quaternion.Euler(0f, UnityEngine.Random.Range(108f, 360f), 0f) * Vector3.forward;
						originDirection.Normalize();
						ZombiesManager.Instance.InstantiateZombie(zombieCountInfo.Type, MathTools.XZ(originDirection) * (23f + UnityEngine.Random.value));
					}
				}
			}
			else
			{
				Debug.LogError("Invalid wave " + name);
			}

			info.ActionsOnStart.ApplyActions();
			info.ActionsOnFinish.ApplyActions();
			
			InitAutoWaveWithIndex(1);
			stateMachine.CurrentState = State.Prepare;
			ZombiesWavesManager.Instance.passedWavesCount = 1;
		}
		
		/// <summary>
		/// Registers the auto wave's state actions once; the lambdas read info when they run, so
		/// they follow each change of wave.
		/// </summary>
		internal void InitAutoWave()
		{
			foreach (ZombieType zombieType in Enum.GetValues(typeof(ZombieType)))
			{
				spawnedZombies[zombieType] = 0;
			}
			
			stateMachine.AddState(State.None);
			stateMachine.AddState(State.Prepare, () =>
			{
				stateTime = 0f;
				ZombiesWavesManager.Instance.configs.ActionsOnPrepareEeveryWave.ApplyActions();
				info.ActionsOnPrepare.ApplyActions();
			}, () =>
			{
				stateTime += Time.deltaTime;
				// Leaves Prepare after Cooldown seconds, but only when no boss spawn is running,
				// going to BossSpawn when the wave has a BossAction.
				if (stateTime >= info.Cooldown && !ZombiesWavesManager.Instance.bossSpawning)
				{
					stateMachine.CurrentState = info.BossAction == null ? State.Start : State.BossSpawn;
				}
			});

			// The flag is set on enter and cleared on exit, so other waves wait in Prepare until
			// this state is left.
			stateMachine.AddState(State.BossSpawn, () => {
				stateTime = 0f;
					
				ZombiesWavesManager.Instance.bossSpawning = true;
				info.BossAction.Init();
				info.BossAction.StartSpawn();
			}, () =>
			{
				if (info.BossAction.SpawnFinished)
				{
					stateMachine.CurrentState = State.Start;
				}
				else
				{
					info.BossAction.Apply(Time.deltaTime);
				}
			}, () => {
				ZombiesWavesManager.Instance.bossSpawning = false;
			});
				
			stateMachine.AddState(State.Start, () =>
			{
				stateTime = 0f;
				ZombiesWavesManager.Instance.configs.ActionsOnStartEeveryWave.ApplyActions();
				info.ActionsOnStart.ApplyActions();
			}, () =>
			{
				stateTime += Time.deltaTime;
				var allZombiesSpawned = true;
				// Spawns in proportion to elapsed time: with Count 10 and Duration 20, at 7
				// seconds t is 0.35, so 3 should exist; if 1 does, 2 spawn. Duration 0 gives t = 1
				// on the first tick.
				var t = Mathf.Clamp01(stateTime / info.Duration);
				foreach (var zombieCountInfo in info.Zombies)
				{
					var needCount = Mathf.FloorToInt(t * zombieCountInfo.Count) - spawnedZombies[zombieCountInfo.Type];
					if (needCount > 0)
					{
						Spawn(zombieCountInfo.Type, needCount);
					}

					// Finish needs every type to reach its full count, so failed spawns keep the
					// wave in Start.
					if (zombieCountInfo.Count != spawnedZombies[zombieCountInfo.Type])
					{
						allZombiesSpawned = false;
					}
				}
				
				if (allZombiesSpawned)
				{
					stateMachine.CurrentState = State.Finish;
				}
			});
			// Finish moves straight to the next wave's Prepare without waiting a frame.
			stateMachine.AddState(State.Finish, () =>
			{
				ZombiesWavesManager.Instance.configs.ActionsOnFinishEeveryWave.ApplyActions();
				info.ActionsOnFinish.ApplyActions();
					
				InitAutoWaveWithIndex(Index + 1);
				ZombiesWavesManager.Instance.passedWavesCount += 1;
				stateMachine.CurrentState = State.Prepare;
				
				// Info is already the next wave's; the time counts as spent in Prepare, so
				// Cooldown 10 and cooldownSkipTime 7 leave 3 seconds.
				if (ZombiesManager.Instance.AliveCount() <= ZombiesWavesManager.Instance.zombiesToSkipCooldown)
				{
					stateTime = Mathf.Min(ZombiesWavesManager.Instance.cooldownSkipTime, info.Cooldown);
				}
			});
			
			Reset();
		}

		/// <summary>
		/// Additional waves skip the cooldown and configured actions, and end by time rather than
		/// by count, so zombies that failed to spawn are dropped; an unknown name leaves Info null.
		/// </summary>
		internal void InitAdditionalWave(string waveName)
		{
			var waveInfo = Array.Find(ZombiesWavesManager.Instance.configs.Waves, value => value.Name == waveName);
			if (waveInfo != null)
			{
				foreach (ZombieType zombieType in Enum.GetValues(typeof(ZombieType)))
				{
					spawnedZombies[zombieType] = 0;
				}
				
				stateMachine.AddState(State.None);
				stateMachine.AddState(State.Prepare, null, () =>
				{
					if (!ZombiesWavesManager.Instance.bossSpawning)
					{
						stateMachine.CurrentState = info.BossAction == null ? State.Start : State.BossSpawn;
					}
				});
				stateMachine.AddState(State.BossSpawn, () => {
					stateTime = 0f;
					
					ZombiesWavesManager.Instance.bossSpawning = true;
					info.BossAction.Init();
					info.BossAction.StartSpawn();
				}, () =>
				{
					if (info.BossAction.SpawnFinished)
					{
						stateMachine.CurrentState = State.Start;
					}
					else
					{
						info.BossAction.Apply(Time.deltaTime);
					}
				}, () => {
					ZombiesWavesManager.Instance.bossSpawning = false;
				});
				stateMachine.AddState(State.Start, () =>
				{
					stateTime = 0f;
				}, () =>
				{
					stateTime += Time.deltaTime;
					var t = Mathf.Clamp01(stateTime / info.Duration);
					foreach (var zombieCountInfo in info.Zombies)
					{
						var needCount = Mathf.FloorToInt(t * zombieCountInfo.Count) - spawnedZombies[zombieCountInfo.Type];
						if (needCount > 0)
						{
							Spawn(zombieCountInfo.Type, needCount);
						}
					}

					if (stateTime >= info.Duration)
					{
						stateMachine.CurrentState = State.Finish;
					}
				});
				stateMachine.AddState(State.Finish, () =>
				{
					// Only the head is ticked, so the wave finishing is always at index 0.
					ZombiesWavesManager.Instance.additionalWaves.RemoveAt(0);
				});
			
				Reset();
			
				// Info is set after Reset, which would clear it.
				info = waveInfo;
				name = info.Name;
				stateMachine.CurrentState = State.Prepare;
			}
		}
	}
	#endregion
	
	#region properties
	public int PassedWavesCount => passedWavesCount;
	public int MaxWavesCount => maxWavesCount;
	/// <summary>
	/// Passed waves, capped at maxWavesCount.
	/// </summary>
	public int ClampedPassedWavesCount => Mathf.Min(passedWavesCount, maxWavesCount);
	public bool BossSpawning => bossSpawning;
	#endregion

	#region init
	protected override void Init()
    {
		// Each tagged object must carry a SpawnPointComponent.
		foreach (var go in GameObject.FindGameObjectsWithTag(spawnPointTag))
		{
			var spawnPointComponent = go.GetComponent<SpawnPointComponent>();
			spawnPoints[spawnPointComponent.Type] = MathTools.XZ(spawnPointComponent.transform.position);
		}
		// States are registered before the GameMode setter's Reset sets the state to None.
		autoWave.InitAutoWave();
		GameMode = ModeType.Survival;
		Reset();
    }
	#endregion

	#region variables

	private bool bossSpawning = false;
	

	/// <summary>
	/// Any mode other than the three listed keeps the previous config.
	/// </summary>
	public ModeType GameMode
    {
        set
        {
            switch (value)
            {
                case ModeType.Survival:
                    configs = survivalWaveConfig;
                    break;
                case ModeType.Td:
                    configs = tdWaveConfig;
                    break;
                case ModeType.Coop:
                    configs = coopWaveConfig;
                    break;
            }
			Reset();
			maxWavesCount = 0;
			foreach (var wave in configs.Waves)
			{
				if (wave.Name.IndexOf(waveNamePrefix) == 0)
				{
					maxWavesCount += 1;
				}
			}

			// Counts "Wave" entries minus one, never below 0: Wave0 to Wave10 gives 10.
			maxWavesCount = Mathf.Max(0, maxWavesCount - 1);
		}
    }
	
	/// <summary>
	/// The auto wave stays in None, so nothing spawns until StarAutoWave.
	/// </summary>
	public void Reset()
	{
		autoWave.Reset();
		additionalWaves.Clear();
		passedWavesCount = 0;
		bossSpawning = false;
	}
	#endregion

	#region Time
	public void Pause()
	{
		paused = true;
	}

	public void Resume()
	{
		paused = false;
	}
	#endregion
	
	#region MonoBehaviour
    private void Update()
	{
		// Zero deltaTime, e.g. a time scale of 0, freezes every wave.
		if (!paused && Time.deltaTime != 0f)
		{
			autoWave.stateMachine.Update();

			if (additionalWaves.Count > 0)
			{
				additionalWaves[0].stateMachine.Update();
			}
		}
	}
	#endregion
	
	#region Waves
	public string GetAutoWaveName()
	{
		return autoWave.Name;
	}

	public float GetAutoWaveCooldown()
	{
		return autoWave.Info.Cooldown;
	}
	public void StarAutoWave()
	{
		autoWave.StarAutoWave();
	}
	
	public void AddWaveToEndWithName(string waveName)
	{
		var wave = new RunningWave();
		wave.InitAdditionalWave(waveName);
		if (wave.Info != null)
		{
			additionalWaves.Add(wave);
		}
	}
	public void AddWaveToBeginWithName(string waveName)
	{
		var wave = new RunningWave();
		wave.InitAdditionalWave(waveName);
		if (wave.Info != null)
		{
			// A head in BossSpawn keeps running so its exit can clear bossSpawning; any other head
			// pauses behind the new wave and resumes later where it left off.
			if (additionalWaves.Count > 0 && additionalWaves[0].stateMachine.CurrentState == State.BossSpawn)
			{
				additionalWaves.Insert(1, wave);
			}
			else
			{
				additionalWaves.Insert(0, wave);
			}
		}
	}
	#endregion
}
