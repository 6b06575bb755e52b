/*
 * Main-thread sync step that runs each update between the managed zombie and rhino controllers and
 * their native data arrays, zombies first and then rhinos. Values move both ways: settings owned
 * by the controllers are written into the arrays, and results held in the arrays are copied back
 * onto the controllers. All work is done synchronously, and the incoming job handle is returned
 * unchanged.
 */
using UnityEngine;

namespace VELTENOR.Entities
{
    public class UpdateZombiesSystem : SystemBase
    {
        public override void OnCreateManager(int capacitys)
        {

        }

        public override Unity.Jobs.JobHandle OnUpdate(Unity.Jobs.JobHandle inputDeps)
        {
            UpdateZombies();
            UpdateRhinos();
            return inputDeps;
        }

        public override void OnDestroyManager()
        {

        }

        private void UpdateZombies()
        {
            var zombiesSystem = SceneSingletonBehaviour<SystemsManager>.Instance.ZombiesSystem;
            zombiesSystem.GetDataArraysUnsafe(out ZombieArrayData data);
            for (int i = 0; i < data.count; i++)
            {
                var zombie = data.zombies[i];
                // Damage is applied only when at least one attack was recorded; freezing keeps the
                // lower of the stored and incoming value, e.g. 0.8 and 0.3 give 0.3.
                if (data.damageDatas[i].attacksCount > 0)
                {
                    var damage = data.damageDatas[i];
                    zombie.TakeDamage(ref damage);
                    data.freezings[i] = Mathf.Min(data.freezings[i], damage.freezing);
                }
                // Every slot is reset, hit or not, so damage starts from the default again next
                // frame.
                data.damageDatas[i] = Tools.defaultDamageData;
                data.preferSpeeds[i] = zombie.PreferSpeed;
                zombie.Speed = data.speeds[i];
                zombie.DistanceToTargetSqr = data.distancesToTargetSqr[i];
                // Assigned only on change, so the Freezing setter is not called every frame.
                if (zombie.Freezing != data.freezings[i])
                    zombie.Freezing = data.freezings[i];
            }
        }

        private void UpdateRhinos()
        {
            var rhinosSystem = SceneSingletonBehaviour<SystemsManager>.Instance.RhinosSystem;
            rhinosSystem.GetDataArraysUnsafe(out RhinoArrayData data);
            for (int i = 0; i < data.count; i++)
            {
                var rhino = data.rhinos[i];
                data.preferSpeeds[i] = rhino.PreferSpeed;
                data.rotationSpeedMultipliers[i] = rhino.RotationSpeedMultiplier;
                rhino.Speed = data.speeds[i];
                rhino.DistanceToTargetSqr = data.distancesToTargetSqr[i];
                rhino.LastRotationsLeft = data.lastRotationsLefts[i] == Bool.True;
                rhino.RotationSpeed = data.rotationSpeeds[i];
                rhino.HeadPosition = data.headPositions[i];
                // A reset requested by the controller clears the stored impact before it is read
                // back, so the controller sees false this update.
                if (rhino.ResetImpact)
                {
                    rhino.ResetImpact = false;
                    data.impacts[i] = Bool.False;
                }
                rhino.Impact = data.impacts[i] == Bool.True;
                rhino.ImpactArenaBorder = data.impactsArenaBorder[i] == Bool.True;
                // Cleared right after being read, so an arena border impact is reported for one
                // update only.
                data.impactsArenaBorder[i] = Bool.False;
            }
        }
    }
}
