/*
 * Builds and switches per-player HUD elements. Init finds every root with the configured tag and,
 * under each one, instantiates a pause button, a timer, and a game HUD, a controls HUD and a
 * mobile input HUD for each of the Survival, Td and Coop modes, plus one HUD per configured boss
 * type, copying the root's layer onto all of them. Show methods act on the current GameMode in
 * every player's set, hide methods switch off all modes at once, and the pause button follows the
 * paused flag. Pad count changes swap between the controls and mobile input HUDs depending on the
 * game state.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using CustomAttributes;
using VELTENOR;
using TiltFive;
using DG.Tweening;

public class HudManager : SceneSingletonBehaviour<HudManager>
{
	/// <summary>
	/// One player's HUD instances; the dictionaries map a mode or boss type to the object created
	/// for that player.
	/// </summary>
	private class PlayerHUD
	{
		public Button pauseHud;

		public TimeTextWrapperComponent timerHud;

		public Sequence timerSequence;

		public Dictionary<ModeType, GameHud> gameHuds = new Dictionary<ModeType, GameHud>();

		public Dictionary<ModeType, GameObject> controlsHuds = new Dictionary<ModeType, GameObject>();

		public Dictionary<ModeType, GameObject> mobileInputHuds = new Dictionary<ModeType, GameObject>();

		public Dictionary<ZombieType, GameObject> bossesHuds = new Dictionary<ZombieType, GameObject>();
	}

	[Serializable]
	private struct BossHud
	{
		public ZombieType type;

		public GameObject hud;
	}

	[Header("Tags")]
	[SerializeField, TagAsString]
	private string hudRootTag = "";

	[Header("Game Hud Prefabs")]
	[SerializeField]
	private Button pauseHudPrefab;

	[SerializeField]
	private TimeTextWrapperComponent timerHudPrefub;

	[SerializeField]
	private GameHud survivalHudPrefab;

	[SerializeField]
	private GameHud tdHudPrefab;

	[SerializeField]
	private GameHud coopHudPrefab;

	[Header("Controls Huds")]
	[SerializeField]
	private GameObject controlsSurvivalHudPrefab;

	[SerializeField]
	private GameObject controlsTdHudPrefab;

	[SerializeField]
	private GameObject controlsCoopHudPrefab;

	[Header("Mobile Input Huds")]
	[SerializeField]
	private GameObject mobileInputSurvivalHudPrefab;

	[SerializeField]
	private GameObject mobileInputTdHudPrefab;

	[SerializeField]
	private GameObject mobileInputCoopHudPrefab;

	[Header("Bosses Huds")]
	[SerializeField]
	private BossHud[] bossesHudPrefubs;

	[Header("Timer Settings")]
	[SerializeField]
	private float timeLeftToAnimateTimer = 5f;

	/// <summary>
	/// Countdown starting value in seconds; SheduleTimerHud casts it to int, so a fractional value
	/// is truncated for display.
	/// </summary>
	[SerializeField]
	private float timeLeftToStartTimer = 30f;

	[SerializeField]
	private float timerFadeDuration = 0.25f;

	[Header("Dev")]
	[SerializeField, ReadOnly]
	private bool paused = true;

	/// <summary>
	/// Holds one entry per tagged HUD root, filled once in Init; every show and hide method loops
	/// over it.
	/// </summary>
	private List<PlayerHUD> playerHUDs = new List<PlayerHUD>(4);

	private ModeType currentMode;

	private bool mobileInputShowed;

	/// <summary>
	/// Setting the mode only refreshes pause button visibility; HUDs already shown for the previous
	/// mode stay active until they are hidden.
	/// </summary>
	public ModeType GameMode
	{
		get
		{
			return currentMode;
		}
		set
		{
			currentMode = value;
			UpdateActiveState();
		}
	}

	public float TimeLeftToStartTimer => timeLeftToStartTimer;

	protected override void Init()
	{
		// Each found root becomes a separate player HUD and must carry a PlayerIdentifier for its
		// player index to be read.
		GameObject[] hudRoots = GameObject.FindGameObjectsWithTag(hudRootTag);
		for (int i = 0; i < hudRoots.Length; i++)
		{
			PlayerHUD playerHUD = new PlayerHUD();
			playerHUDs.Add(playerHUD);
			GameObject hudRoot = hudRoots[i];
			int layer = hudRoot.layer;
			Transform parent = hudRoot.transform;
			PlayerIndex playerIndex = hudRoot.GetComponent<PlayerIdentifier>().PlayerIndex;
			playerHUD.pauseHud = UnityEngine.Object.Instantiate(pauseHudPrefab, parent, worldPositionStays: false);
			playerHUD.pauseHud.onClick.AddListener(OnPausePressed);
			HotkeyComponent hotkey = playerHUD.pauseHud.GetComponent<HotkeyComponent>();
			if (hotkey != null)
			{
				// Passes the enum value minus one as an int, so a PlayerIndex value of 1 becomes
				// 0.
				hotkey.SetPlayerIndex((int)(playerIndex - 1));
			}
			SetLayerRecursively(playerHUD.pauseHud, layer);
			playerHUD.timerHud = UnityEngine.Object.Instantiate(timerHudPrefub, parent, worldPositionStays: false);
			SetLayerRecursively(playerHUD.timerHud, layer);
			playerHUD.gameHuds.Add(ModeType.Survival, UnityEngine.Object.Instantiate(survivalHudPrefab, parent, worldPositionStays: false));
			// Each game HUD is told which player it belongs to right after creation, before any
			// mode is chosen.
			playerHUD.gameHuds[ModeType.Survival].SetPrimaryObservedPlayer(playerIndex);
			playerHUD.gameHuds.Add(ModeType.Td, UnityEngine.Object.Instantiate(tdHudPrefab, parent, worldPositionStays: false));
			playerHUD.gameHuds[ModeType.Td].SetPrimaryObservedPlayer(playerIndex);
			playerHUD.gameHuds.Add(ModeType.Coop, UnityEngine.Object.Instantiate(coopHudPrefab, parent, worldPositionStays: false));
			playerHUD.gameHuds[ModeType.Coop].SetPrimaryObservedPlayer(playerIndex);
			SetLayerRecursively(playerHUD.gameHuds[ModeType.Survival], layer);
			SetLayerRecursively(playerHUD.gameHuds[ModeType.Td], layer);
			SetLayerRecursively(playerHUD.gameHuds[ModeType.Coop], layer);
			playerHUD.controlsHuds.Add(ModeType.Survival, UnityEngine.Object.Instantiate(controlsSurvivalHudPrefab, parent, worldPositionStays: false));
			playerHUD.controlsHuds.Add(ModeType.Td, UnityEngine.Object.Instantiate(controlsTdHudPrefab, parent, worldPositionStays: false));
			playerHUD.controlsHuds.Add(ModeType.Coop, UnityEngine.Object.Instantiate(controlsCoopHudPrefab, parent, worldPositionStays: false));
			SetLayerRecursively(playerHUD.controlsHuds[ModeType.Survival], layer);
			SetLayerRecursively(playerHUD.controlsHuds[ModeType.Td], layer);
			SetLayerRecursively(playerHUD.controlsHuds[ModeType.Coop], layer);
			playerHUD.mobileInputHuds.Add(ModeType.Survival, UnityEngine.Object.Instantiate(mobileInputSurvivalHudPrefab, parent, worldPositionStays: false));
			playerHUD.mobileInputHuds.Add(ModeType.Td, UnityEngine.Object.Instantiate(mobileInputTdHudPrefab, parent, worldPositionStays: false));
			playerHUD.mobileInputHuds.Add(ModeType.Coop, UnityEngine.Object.Instantiate(mobileInputCoopHudPrefab, parent, worldPositionStays: false));
			SetLayerRecursively(playerHUD.mobileInputHuds[ModeType.Survival], layer);
			SetLayerRecursively(playerHUD.mobileInputHuds[ModeType.Td], layer);
			SetLayerRecursively(playerHUD.mobileInputHuds[ModeType.Coop], layer);
			for (int j = 0; j < bossesHudPrefubs.Length; j++)
			{
				// Indexer assignment, so if two entries share a boss type, the later instance
				// replaces the earlier one in the dictionary.
				playerHUD.bossesHuds[bossesHudPrefubs[j].type] = UnityEngine.Object.Instantiate(bossesHudPrefubs[j].hud, parent, worldPositionStays: false);
				SetLayerRecursively(playerHUD.bossesHuds[bossesHudPrefubs[j].type], layer);
			}
		}
		// Hides everything that was just instantiated and sets paused, so the scene starts with no
		// HUD visible.
		Reset();
		// Paired with the unsubscribe in OnDestroy.
		AutoSingletonBehaviour<PadsManager>.Instance.Service.OnPadsCountChanged += OnPadsCountChanged;
	}

	private void OnDestroy()
	{
		AutoSingletonBehaviour<PadsManager>.Instance.Service.OnPadsCountChanged -= OnPadsCountChanged;
	}

	public void Pause()
	{
		paused = true;
		UpdateActiveState();
	}

	public void Resume()
	{
		paused = false;
		UpdateActiveState();
	}

	public void Reset()
	{
		Pause();
		HideTimerHud();
		for (int i = 0; i < playerHUDs.Count; i++)
		{
			PlayerHUD playerHUD = playerHUDs[i];
			Button pauseHud = playerHUD.pauseHud;
			Dictionary<ModeType, GameHud> gameHuds = playerHUD.gameHuds;
			if (pauseHud != null)
			{
				pauseHud.gameObject.SetActive(value: false);
			}
			foreach (KeyValuePair<ModeType, GameHud> item in gameHuds)
			{
				// Every mode's game HUD is reset, not only the current one.
				item.Value.Reset();
			}
		}
		HideGameHud();
		HideBossHud();
		HideControlsHud();
		HideMobileInputHud();
	}

	public void ShowGameHud()
	{
		for (int i = 0; i < playerHUDs.Count; i++)
		{
			// Indexes by currentMode, so a mode with no entry (anything other than Survival, Td or
			// Coop) throws KeyNotFoundException.
			playerHUDs[i].gameHuds[currentMode].gameObject.SetActive(value: true);
		}
	}

	public void HideGameHud()
	{
		for (int i = 0; i < playerHUDs.Count; i++)
		{
			foreach (KeyValuePair<ModeType, GameHud> gameHud in playerHUDs[i].gameHuds)
			{
				gameHud.Value.gameObject.SetActive(value: false);
			}
		}
	}

	public void ShowBossHud(ZombieType type)
	{
		// Showing a boss HUD first cancels any running countdown; boss types without a configured
		// prefab are skipped.
		HideTimerHud();
		for (int i = 0; i < playerHUDs.Count; i++)
		{
			if (playerHUDs[i].bossesHuds.TryGetValue(type, out var value))
			{
				value.SetActive(value: true);
			}
		}
	}

	public void HideBossHud()
	{
		for (int i = 0; i < playerHUDs.Count; i++)
		{
			foreach (KeyValuePair<ZombieType, GameObject> bossesHud in playerHUDs[i].bossesHuds)
			{
				bossesHud.Value.SetActive(value: false);
			}
		}
	}

	public void ShowControlsHud()
	{
		for (int i = 0; i < playerHUDs.Count; i++)
		{
			playerHUDs[i].controlsHuds[currentMode].gameObject.SetActive(value: true);
		}
	}

	public void HideControlsHud()
	{
		for (int i = 0; i < playerHUDs.Count; i++)
		{
			foreach (KeyValuePair<ModeType, GameObject> controlsHud in playerHUDs[i].controlsHuds)
			{
				controlsHud.Value.gameObject.SetActive(value: false);
			}
		}
	}

	public void ShowMobileInputHud()
	{
		mobileInputShowed = true;
		for (int i = 0; i < playerHUDs.Count; i++)
		{
			playerHUDs[i].mobileInputHuds[currentMode].gameObject.SetActive(value: true);
		}
	}

	public void HideMobileInputHud()
	{
		mobileInputShowed = false;
		for (int i = 0; i < playerHUDs.Count; i++)
		{
			foreach (KeyValuePair<ModeType, GameObject> mobileInputHud in playerHUDs[i].mobileInputHuds)
			{
				mobileInputHud.Value.gameObject.SetActive(value: false);
			}
		}
	}

	public void SheduleTimerHud(float delay)
	{
		// Kills any earlier sequences so that only one countdown runs per player.
		HideTimerHud();
		for (int i = 0; i < playerHUDs.Count; i++)
		{
			PlayerHUD playerHUD = playerHUDs[i];
			TimeTextWrapperComponent timerHud = playerHUD.timerHud;
			// The value is set before the delay, so the timer already shows the full count when it
			// appears.
			timerHud.Value = (int)timeLeftToStartTimer;
			timerHud.Text.color = Color.white;
			Sequence sequence = DOTween.Sequence();
			playerHUD.timerSequence = sequence;
			sequence.AppendInterval(delay);
			sequence.AppendCallback(delegate
			{
				timerHud.gameObject.SetActive(value: true);
			});
			// Counts down linearly from the start value to the animate threshold; with the
			// defaults 30 and 5 this goes from 30 to 5 over 25 seconds.
			sequence.Append(DOTween.To(() => timerHud.Value, delegate(int value)
			{
				timerHud.Value = value;
			}, (int)timeLeftToAnimateTimer, timeLeftToStartTimer - timeLeftToAnimateTimer).SetEase(Ease.Linear));
			// Final stage, from the threshold to 0 over timeLeftToAnimateTimer seconds (5 by
			// default).
			sequence.Append(DOTween.To(() => timerHud.Value, delegate(int value)
			{
				timerHud.Value = value;
			}, 0, timeLeftToAnimateTimer).SetEase(Ease.Linear));
			Sequence blinkSequence = DOTween.Sequence();
			blinkSequence.AppendCallback(delegate
			{
				timerHud.Text.color = Color.red;
			});
			blinkSequence.AppendInterval(timerFadeDuration);
			blinkSequence.AppendCallback(delegate
			{
				timerHud.Text.color = Color.white;
			});
			blinkSequence.AppendInterval(timerFadeDuration);
			// The loop count fills the final stage: 5 / (0.25 * 2) = 10 red-white cycles of 0.5
			// seconds, 5 seconds in total; the int cast drops any remainder.
			blinkSequence.SetLoops((int)(timeLeftToAnimateTimer / (timerFadeDuration * 2f)), LoopType.Restart);
			// Join runs the blinking alongside the last appended tween, the final countdown stage,
			// instead of after it.
			sequence.Join(blinkSequence);
			// Appended after the final stage, so the timer disappears timeLeftToStartTimer seconds
			// after it appeared, 30 by default.
			sequence.AppendCallback(delegate
			{
				timerHud.gameObject.SetActive(value: false);
			});
		}
	}

	public void HideTimerHud()
	{
		for (int i = 0; i < playerHUDs.Count; i++)
		{
			PlayerHUD playerHUD = playerHUDs[i];
			TimeTextWrapperComponent timerHud = playerHUD.timerHud;
			Sequence timerSequence = playerHUD.timerSequence;
			// Only unfinished sequences are killed; a finished one needs no cleanup.
			if (timerSequence != null && !timerSequence.IsComplete())
			{
				timerSequence.Kill();
			}
			if (timerHud != null)
			{
				timerHud.gameObject.SetActive(value: false);
			}
		}
	}

	public void OnPausePressed()
	{
		SceneSingletonBehaviour<MenuManager>.Instance.Show(MenuType.Pause);
		SceneSingletonBehaviour<GameManager>.Instance.TryGcCollet();
	}

	/// <summary>
	/// Touches only the pause buttons; the other HUD pieces are controlled by their own show and
	/// hide methods.
	/// </summary>
	private void UpdateActiveState()
	{
		for (int i = 0; i < playerHUDs.Count; i++)
		{
			Button pauseHud = playerHUDs[i].pauseHud;
			if (pauseHud != null)
			{
				pauseHud.gameObject.SetActive(!paused);
			}
		}
	}

	private void OnPadsCountChanged()
	{
		// With no pads, the controls HUD goes away and on-screen input appears during Prepare or
		// Started; with pads, on-screen input goes away and the controls HUD appears only in
		// Prepare.
		if (AutoSingletonBehaviour<PadsManager>.Instance.Service.PadsCount == 0)
		{
			HideControlsHud();
			if (SceneSingletonBehaviour<GameManager>.Instance.CurrentGameState == GameState.Prepare || SceneSingletonBehaviour<GameManager>.Instance.CurrentGameState == GameState.Started)
			{
				ShowMobileInputHud();
			}
		}
		else
		{
			HideMobileInputHud();
			if (SceneSingletonBehaviour<GameManager>.Instance.CurrentGameState == GameState.Prepare)
			{
				ShowControlsHud();
			}
		}
	}

	private static void SetLayerRecursively(GameObject gameObject, int layer)
	{
		if (!(gameObject == null))
		{
			// includeInactive: true also reaches disabled children, and GetComponentsInChildren
			// returns the root's own Transform too, so the root's layer is set as well.
			Transform[] componentsInChildren = gameObject.GetComponentsInChildren<Transform>(includeInactive: true);
			for (int i = 0; i < componentsInChildren.Length; i++)
			{
				componentsInChildren[i].gameObject.layer = layer;
			}
		}
	}

	/// <summary>
	/// Lets Button, GameHud and the timer component be passed directly; null components are
	/// skipped.
	/// </summary>
	private static void SetLayerRecursively(MonoBehaviour monoBehaviour, int layer)
	{
		if (!(monoBehaviour == null))
		{
			SetLayerRecursively(monoBehaviour.gameObject, layer);
		}
	}
}
