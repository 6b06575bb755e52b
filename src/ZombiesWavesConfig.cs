/*
 * Asset, created from the ScriptableObjects menu, that holds the ordered array of waves plus three
 * action lists named for every wave's prepare, start and finish.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "ZombiesWavesConfig", menuName = "ScriptableObjects/ZombiesWavesConfig")]
public class ZombiesWavesConfig : ScriptableObject
{
	[SerializeField]
	private GameActions
		actionsOnPrepareEeveryWave;

	[SerializeField]
	private GameActions actionsOnStartEeveryWave;

	[SerializeField]
	private GameActions actionsOnFinishEeveryWave;

	[SerializeField]
	private ZombiesWaveInfo[] waves;

	public GameActions ActionsOnPrepareEeveryWave => actionsOnPrepareEeveryWave;
	public GameActions ActionsOnStartEeveryWave => actionsOnStartEeveryWave;
	public GameActions ActionsOnFinishEeveryWave => actionsOnFinishEeveryWave;
	public ZombiesWaveInfo[] Waves => waves;
}
