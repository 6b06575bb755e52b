/*
 * Watches a set of player indices during a started game and, whenever one of their wands is not
 * connected, shows the Tilt5PlayerMonitor menu. Callers add and remove players, and Pause or
 * Resume suspend the check; GetMissingPlayers reports which monitored players are currently
 * without a wand.
 */
using System.Collections.Generic;
using TiltFive;
using UnityEngine;

public class PlayerIdentifier : MonoBehaviour
{
	public PlayerIndex PlayerIndex;
}

public class TiltFivePlayerMonitor : SceneSingletonBehaviour<TiltFivePlayerMonitor>
{
	private HashSet<PlayerIndex> monitoredPlayers = new HashSet<PlayerIndex>();

	private GameManager gameManager;

	private MenuManager menuManager;

	private bool paused;

	protected override void Init()
	{
	}

	/// <summary>
	/// Managers are cached in Start, which Update depends on.
	/// </summary>
	private void Start()
	{
		gameManager = SceneSingletonBehaviour<GameManager>.Instance;
		menuManager = SceneSingletonBehaviour<MenuManager>.Instance;
	}

	private void Update()
	{
		// Re-evaluated every frame, so while any wand stays disconnected the menu is shown again
		// and a collection is attempted on each frame.
		if (gameManager.CurrentGameState == GameState.Started && !paused && !AllPlayersConnected())
		{
			menuManager.Show(MenuType.Tilt5PlayerMonitor);
			SceneSingletonBehaviour<GameManager>.Instance.TryGcCollet();
		}
	}

	public void MonitorPlayer(PlayerIndex playerIndex)
	{
		monitoredPlayers.Add(playerIndex);
	}

	public void StopMonitoringPlayer(PlayerIndex playerIndex)
	{
		if (monitoredPlayers.Contains(playerIndex))
		{
			monitoredPlayers.Remove(playerIndex);
		}
	}

	public bool IsPlayerMonitored(PlayerIndex playerIndex)
	{
		return monitoredPlayers.Contains(playerIndex);
	}

	public void ClearMonitoredPlayers()
	{
		monitoredPlayers.Clear();
	}

	public int GetMonitoredPlayerCount()
	{
		return monitoredPlayers.Count;
	}

	internal void Pause()
	{
		paused = true;
	}

	internal void Resume()
	{
		paused = false;
	}

	internal bool AllPlayersConnected()
	{
		for (PlayerIndex playerIndex = PlayerIndex.One; playerIndex <= PlayerIndex.Four; playerIndex++)
		{
			// A failed connection check counts the same as a disconnected wand; players that are
			// not monitored are ignored.
			if (monitoredPlayers.Contains(playerIndex) && (!Wand.TryCheckConnected(out bool isConnected, playerIndex) || !isConnected))
			{
				return false;
			}
		}
		return true;
	}

	internal PlayerIndex[] GetMissingPlayers()
	{
		// One slot per player, stored at the enum value minus one: for monitored One and Three
		// with Three's wand gone, every slot holds None except Three's.
		PlayerIndex[] missingPlayers = new PlayerIndex[4];
		for (PlayerIndex playerIndex = PlayerIndex.One; playerIndex <= PlayerIndex.Four; playerIndex++)
		{
			if (monitoredPlayers.Contains(playerIndex) && (!Wand.TryCheckConnected(out bool isConnected, playerIndex) || !isConnected))
			{
				missingPlayers[(int)(playerIndex - 1)] = playerIndex;
			}
			else
			{
				missingPlayers[(int)(playerIndex - 1)] = PlayerIndex.None;
			}
		}
		return missingPlayers;
	}
}
