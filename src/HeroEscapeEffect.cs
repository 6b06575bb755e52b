/*
 * Each frame, turns this object to look along the right axis of the closest alive RhinoBoss
 * zombie, measured between local positions; with no such boss its rotation stays as it was.
 */
using UnityEngine;

public class HeroEscapeEffect : MonoBehaviour {
    #region MonoBehaviour METHODS

    private void Update() {
        var position = transform.localPosition;
        BaseZombieController nearestBoss = null;
        float nearestSqrDistance = float.MaxValue;
        foreach (var zombie in ZombiesManager.Instance.AliveZombiesByType(ZombieType.RhinoBoss)) {
            // Squared distance sorts the same way as distance and skips the square root.
            float sqrDistance = (zombie.transform.localPosition - position).sqrMagnitude;
            if (sqrDistance < nearestSqrDistance) {
                nearestSqrDistance = sqrDistance;
                nearestBoss = zombie;
            }
        }
        if (nearestBoss) {
            transform.rotation = Quaternion.LookRotation(nearestBoss.transform.right);
        }
    }

    #endregion
}
