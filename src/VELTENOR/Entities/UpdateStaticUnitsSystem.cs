/*
 * Applies the damage collected for static units on the main thread. Each unit with at least one
 * attack gets its DamageData through TakeDamage, and then every slot is reset to
 * Tools.defaultDamageData so the same damage is not applied again. Nothing is scheduled, and
 * inputDeps is returned unchanged.
 */
using Unity.Collections;
using Unity.Jobs;

namespace VELTENOR.Entities
{
    public class UpdateStaticUnitsSystem : SystemBase
    {
        public override void OnCreateManager(int capacitys)
        {
            
        }

        public override JobHandle OnUpdate(JobHandle inputDeps)
        {
            StaticUnitArrayData dataArray;
            SceneSingletonBehaviour<SystemsManager>.Instance.StaticUnitsSystem.GetDataArraysUnsafe(out dataArray);

            for (int i = 0; i < dataArray.count; i++)
            {
                if (dataArray.damageDatas[i].attacksCount > 0)
                {
                    // Copied to a local first because a NativeArray element cannot be passed by
                    // ref.
                    DamageData damageData = dataArray.damageDatas[i];
                    dataArray.units[i].TakeDamage(ref damageData);
                }

                dataArray.damageDatas[i] = Tools.defaultDamageData;
            }
            
            return inputDeps;
        }

        public override void OnDestroyManager()
        {
            
        }
    }
}
