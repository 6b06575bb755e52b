/*
 * Clears the arena units, names the wave MINEFIELD, then spawns five NavalExploding and five
 * NavalHeavy units, alternating, when the event starts.
 */
using UnityEngine;

namespace GameEventsHandlers
{
    public class Minefield : IGameEventHandler
    {
        public void OnStart(GameEventConfig info)
        {
            // Clean runs before the spawns below, so the units spawned here are not removed by it.
            ArenaUnitsManager.Instance.Clean();
            Debug.Log("Not implemented");
            ArenaUnitsManager.Instance.SetWaveName("MINEFIELD");
            for (var i = 0; i < 5; i++)
            {
                ArenaUnitsManager.Instance.Instantiate(ArenaUnitType.NavalExploding);
                ArenaUnitsManager.Instance.Instantiate(ArenaUnitType.NavalHeavy);
            }
        }

        public void OnUpdate(GameEventConfig info, float deltaTime)
        {
        }

        public void OnFinish(GameEventConfig info)
        {
        }
    }
}
