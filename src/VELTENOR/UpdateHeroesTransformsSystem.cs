/*
 * Copies each hero's 2D position and heading onto its scene transform, for alive and dead heroes
 * alike. Height comes from the hex grid cell under the hero, or 0 when the hero is outside the
 * grid. This height is what the hero update reads for its kill check.
 */
using Unity.Jobs;
using UnityEngine;

namespace VELTENOR
{
    namespace Entities
    {
        public class UpdateHeroesTransformsSystem : SystemBase
        {
            public override void OnCreateManager(int capacitys)
            {

            }

            public override JobHandle OnUpdate(JobHandle inputDeps)
            {
                SystemsManager.Instance.HeroesSystem.GetDataArraysUnsafe(out HeroArrayData aliveHeroesData);
                SystemsManager.Instance.DeadHeroesSystem.GetDataArraysUnsafe(out HeroArrayData deadHeroesData);
                HexManager.Instance.GetHexesDataArraysUnsafe(out HexagonArrayData hexes);

                UpdateTransforms(ref aliveHeroesData, ref hexes);
                UpdateTransforms(ref deadHeroesData, ref hexes);

                return inputDeps;
            }

            public override void OnDestroyManager()
            {

            }

            private void UpdateTransforms(ref HeroArrayData heroesData, ref HexagonArrayData hexes)
            {
                for (int index = 0; index < heroesData.count; index++)
                {
                    Vector2 position = heroesData.positions[index];
                    Vector2 heading = heroesData.headings[index];

                    float baseHeight = 0.0f;
                    Vector2 qr = HexTools.PosToQR(position);

                    // Cells outside the square grid of HexTools.arraySize on each side keep a base
                    // height of 0.
                    if (qr.x >= 0 && qr.y >= 0 && qr.x < HexTools.arraySize && qr.y < HexTools.arraySize)
                    {
                        // Heights are stored row by row: a cell at q = 2, r = 3 with arraySize 10
                        // reads index 23. The checks above rule out negative values, so the casts
                        // truncate safely toward the cell.
                        baseHeight = hexes.heights[(int)qr.x * HexTools.arraySize + (int)qr.y];
                    }

                    heroesData.transforms[index].localPosition = MathTools.XAY(position, baseHeight);
                    // Yaw uses Atan2(x, y), so a heading of (0,1) gives 0 degrees and (1,0) gives
                    // 90 degrees.
                    heroesData.transforms[index].localRotation = Quaternion.Euler(0.0f, Mathf.Rad2Deg * Mathf.Atan2(heading.x, heading.y), 0.0f);
                }
            }
        }
    }
}
