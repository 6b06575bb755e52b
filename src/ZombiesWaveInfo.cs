/*
 * Serializable description of one wave: its name, duration and cooldown, the spawn point types to
 * use, how many zombies of each type to spawn, action lists run when the wave is prepared, started
 * and finished, and a boss action, all exposed read-only.
 */
using UnityEngine;

[System.Serializable]
public class ZombiesWaveInfo
{
	[System.Serializable]
	public struct ZombiesCountInfo
	{
		[SerializeField]
		private ZombieType type;

		[SerializeField]
		private int count;

		public ZombieType Type => type;
		public int Count => count;
	}

	[SerializeField]
	private string
		name = "";

	[SerializeField]
	private float duration;

	[SerializeField]
	private float cooldown;

	[SerializeField]
	private SpawnPointType[] spawnPoints;

	[SerializeField]
	[CustomAttributes.Expand(false, "type", "count")]
	private ZombiesCountInfo[] zombies;

	[SerializeField]
	private GameActions actionsOnPrepare;

	[SerializeField]
	private GameActions actionsOnStart;

	[SerializeField]
	private GameActions actionsOnFinish;

	[SerializeField]
	private BaseBossAction bossAction;

	public string Name => name;
	public float Duration => duration;
	public float Cooldown => cooldown;
	public SpawnPointType[] SpawnPoints => spawnPoints;
	public ZombiesCountInfo[] Zombies => zombies;
	public GameActions ActionsOnPrepare => actionsOnPrepare;
	public GameActions ActionsOnStart => actionsOnStart;
	public GameActions ActionsOnFinish => actionsOnFinish;
	public BaseBossAction BossAction => bossAction;
}
