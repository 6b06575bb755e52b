/*
 * ScriptableObject asset that holds the list of game event configs for GameEventsManager.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "GameEventsConfigs", menuName = "ScriptableObjects/GameEventsConfigs")]
public class GameEventsConfigs : ScriptableObject
{
    [SerializeField] private GameEventConfig[] gameEvents;

    public GameEventConfig[] GameEvents
    {
        get { return gameEvents; }
    }
}
