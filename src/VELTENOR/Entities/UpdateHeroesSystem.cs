/*
 * Runs the per-frame hero simulation on the main thread. It first averages the positions of all
 * player-controlled heroes, alive and dead, into a center point. Each alive player hero then turns
 * its InputData into movement: gated, swapped or inverted as the controller says, pushed out of
 * zombies and obstacles, and kept within a leash of the center. After that it fires at most one
 * action per frame. Every alive hero then applies and clears the damage stored for it, and dead
 * player heroes only advance their state.
 */
using Unity.Jobs;
using UnityEngine;

namespace VELTENOR.Entities
{
    public class UpdateHeroesSystem : SystemBase
    {
        public bool yButtonDown;
        public bool xButtonDown;
        public bool aButtonDown;
        public bool bButtonDown;

        private Vector2 AimDir = new Vector2(0, 0);
        private const float minMoveDirectionSqrMagnitude = 0.01f;
        private const float maxDistanceBetweenHeroes = 24.0f;
        /// <summary>
        /// With maxDistanceBetweenHeroes = 24, each hero may stand at most 12 units from the group
        /// center, so two heroes on opposite sides are at most 24 apart.
        /// </summary>
        private const float maxHalfDistanceBetweenHeroes = 0.5f * maxDistanceBetweenHeroes;
        /// <summary>
        /// Squared radius (12 * 12 = 144), compared against sqrMagnitude to avoid a square root per
        /// hero.
        /// </summary>
        private const float maxHalfDistanceSqrBetweenHeroes = maxHalfDistanceBetweenHeroes * maxHalfDistanceBetweenHeroes;

        public override void OnCreateManager(int capacitys)
        {

        }

        public override JobHandle OnUpdate(JobHandle inputDeps)
        {
            SystemsManager.Instance.HeroesSystem.GetDataArraysUnsafe(out HeroArrayData aliveHeroesData);
            SystemsManager.Instance.DeadHeroesSystem.GetDataArraysUnsafe (out HeroArrayData deadHeroesData);

            // The center is computed before any hero moves this frame, so every hero is clamped
            // against the same point.
            UpdateAliveHeroes(aliveHeroesData, GetHeroesCenter(aliveHeroesData, deadHeroesData));
            UpdateDeadHeroes(deadHeroesData);

            return inputDeps;
        }

        public override void OnDestroyManager()
        {

        }

        /// <summary>
        /// Reads zombies, both obstacle sets and bonuses once, then walks every alive hero by slot.
        /// Non-player heroes skip movement and actions but still get their priority, damage and
        /// state updated below.
        /// </summary>
        private void UpdateAliveHeroes(HeroArrayData heroesData, Vector2 heroesCenter)
        {
            float deltaTime = Time.deltaTime;

            SystemsManager.Instance.ZombiesSystem.GetDataArraysUnsafe(out ZombieArrayData zombies);
            SystemsManager.Instance.ObstaclesSystem.GetDataArraysUnsafe(out ObstacleArrayData obstacles);
            SystemsManager.Instance.HeroObstaclesSystem.GetDataArraysUnsafe(out ObstacleArrayData heroObstacles);
            SystemsManager.Instance.BonusesSystem.GetDataArraysUnsafe(out BonusArrayData bonuses);  // For collecting bonuses

            for (int index = 0; index < heroesData.count; index++)
            {
                HeroController hero = heroesData.heroes[index];

                // A PlayerIndex of 0 or more marks a player-driven hero whose InputData was filled
                // by the input system this frame.
                if (hero.PlayerIndex >= 0)
                {
                    InputData inputData = heroesData.inputDatas[index];

                    // Move or aim input counts only while that ability is enabled and the hero can
                    // interact. Otherwise the vector is zero, which also stops heading changes
                    // below.
                    Vector2 moveDirection = hero.MovingEnabled && hero.IsActionWithInteraction ? inputData.moveDirection : Vector2.zero;
                    Vector2 aimDirection = hero.AimingEnabled && hero.IsActionWithInteraction ? inputData.aimDirection : Vector2.zero;

                    // Swapping runs before inverting, so with both flags set, the aim stick moves
                    // the hero in the opposite direction.
                    if (hero.FlipSticks)
                    {
                        Vector2 temp = moveDirection;
                        moveDirection = aimDirection;
                        aimDirection = temp;
                    }

                    if (hero.FlipControls)
                    {
                        moveDirection = -moveDirection;
                        aimDirection = -aimDirection;
                    }

                    float speedMultiplier = hero.GetNormalizedSpeedMultipliers() * hero.WeaponSpeedMultiplier;
                    // The stick must reach a magnitude above 0.1 (squared 0.01) before the hero
                    // moves. Smaller input gives speed 0, which also skips the collision and leash
                    // steps.
                    float speed = moveDirection.sqrMagnitude > minMoveDirectionSqrMagnitude ? hero.Config.Speed * speedMultiplier : 0;

                    Vector2 oldPosition = heroesData.positions[index];
                    // Direction is normalized, so a half-tilted stick moves as fast as a full
                    // tilt. Only the 0.1 threshold depends on stick magnitude.
                    Vector2 position = oldPosition + moveDirection.normalized * speed * deltaTime;
                    // Bonus pickup tests the position from before this frame's move. Only the
                    // first overlapping bonus is collected, even when the hero stands still.
                    int bonusIndex = Tools.GetFirstCollisionIndex(oldPosition, heroesData.radiuses[index], bonuses.count, bonuses.positions, bonuses.radiuses); // For collecting bonuses
                    if (bonusIndex >= 0)    // For collecting bonuses
                    {
                        bonuses.bonuses[bonusIndex].Collect(hero);
                    }

                    if (speed > 0)
                    {
                        if (!hero.Noclip)
                        {
                            // Each AvoidCollisions pass takes the displacement left by the
                            // previous pass. Zombies are resolved first and are skipped entirely
                            // in noclip, while both obstacle sets always apply.
                            position = Tools.AvoidCollisions(oldPosition, position - oldPosition, heroesData.radiuses[index], zombies.count, zombies.positions, zombies.radiuses);
                        }

                        position = Tools.AvoidCollisions(oldPosition, position - oldPosition, heroesData.radiuses[index], obstacles.count, obstacles.positions, obstacles.radiuses);
                        position = Tools.AvoidCollisions(oldPosition, position - oldPosition, heroesData.radiuses[index], heroObstacles.count, heroObstacles.positions, heroObstacles.radiuses);

                        Vector2 offsetFromCenter = position - heroesCenter;

                        // Leash example: with the center at (0,0) and a proposed position of
                        // (15,0), the offset's squared length 225 exceeds 144, so the hero is
                        // placed at (12,0).
                        if (offsetFromCenter.sqrMagnitude > maxHalfDistanceSqrBetweenHeroes)
                        {
                            position = heroesCenter + offsetFromCenter.normalized * maxHalfDistanceBetweenHeroes;
                        }
                    }

                    // Heading priority: a polymorphed hero always faces up, then a moving hero
                    // faces its move direction, then a hero with aim input faces its aim.
                    // Otherwise the previous heading is kept.
                    if (hero.PolymorphicEnambled)
                    {
                        heroesData.headings[index] = Vector2.up;
                    }
                    else if (speed != 0)
                    {
                        heroesData.headings[index] = moveDirection.normalized;
                    }
                    else if (aimDirection != Vector2.zero)
                    {
                        heroesData.headings[index] = aimDirection.normalized;
                    }

                    heroesData.positions[index] = position;
                    heroesData.speeds[index] = speed;
                    hero.MoveDirection = moveDirection;
                    hero.AimDirection = aimDirection;
                    hero.Speed = speed;

                    // Adds this frame's real travel, after collisions and the leash, to the shared
                    // distance statistic.
                    SceneSingletonBehaviour<GameStatisticManager>.Instance.DistanceMoved += (oldPosition - position).magnitude;
                    float heightCoord = hero.transform.localPosition.y;
                    // Reads the transform height rather than the 2D position. Leaving the allowed
                    // height band kills the hero unless it is untouchable. The else-if chain below
                    // means at most one action fires per frame, in this order: kill, reload,
                    // melee, perk, turret buy, turret swap, resurrect.
                    if ((heightCoord > hero.Config.MaxAliveY || heightCoord < hero.Config.MinAliveY)
                        && !hero.Untouchable)
                    {
                        hero.Kill();
                    }
                    else if (inputData.useReload == Bool.True)
                    {
                        hero.Reload();
                    }
                    else if (inputData.useMelee == Bool.True)
                    {
                        hero.CurrentAction = HeroAction.Melee;
                    }
                    else if (inputData.usePerk == Bool.True && SceneSingletonBehaviour<GameStatisticManager>.Instance.XpStateInfo.Perks > 0)
                    {
                        // A perk press with no perks available fails this branch, so the chain
                        // falls through to the turret and resurrect checks in the same frame.
                        SceneSingletonBehaviour<GameStatisticManager>.Instance.XpStateInfo.UsePerk();
                        SceneSingletonBehaviour<PerksManager>.Instance.SelectPerk(hero);
                    }
                    else if (inputData.buyTurret == Bool.True)
                    {
                        SceneSingletonBehaviour<TdManager>.Instance.TryByOrSellTurret(hero);
                    }
                    else if (inputData.swapTurretWeapon == Bool.True)
                    {
                        SceneSingletonBehaviour<TdManager>.Instance.SwapWeaponWithClosestTurret(hero);
                    }
                    else if (hero.ResurrectEnabled && inputData.useResurrect == Bool.True)
                    {
                        // A resurrect starts only when the target exists and lies within the
                        // configured range of the hero.
                        HeroController target = hero.GetHeroToResurrect();

                        if (target != null)
                        {
                            Vector2 targetPosition = MathTools.XZ(target.transform.localPosition);

                            // heroesData.positions[index] already holds this frame's new position,
                            // so range is measured after movement.
                            if ((heroesData.positions[index] - targetPosition).sqrMagnitude < hero.Config.ResurrectDistanceSqr)
                            {
                                hero.CurrentAction = HeroAction.Resurrecting;
                            }
                        }
                    }
                }
                else
                {
                    // Non-player heroes get their heading from the controller's own AimDirection,
                    // or face up when polymorphed.
                    heroesData.headings[index] = hero.PolymorphicEnambled ? Vector2.up : hero.AimDirection;
                }

                heroesData.priorities[index] = hero.Priority;

                // The hero takes damage only when attacks were collected, and TakeDamage receives
                // a copy of the slot's data.
                if (heroesData.damageDatas[index].attacksCount > 0)
                {
                    DamageData damgeData = heroesData.damageDatas[index];
                    hero.TakeDamage(ref damgeData);
                }

                // The slot is reset every frame, hit or not, so damage never carries over into the
                // next frame.
                heroesData.damageDatas[index] = Tools.defaultDamageData;

                // Runs for every alive hero, whether player-driven or not.
                hero.UpdateState(deltaTime);
            }
        }

        /// <summary>
        /// Dead heroes neither move nor read input. Only player-driven ones advance their state.
        /// </summary>
        private void UpdateDeadHeroes(HeroArrayData heroesData)
        {
            float deltaTime = Time.deltaTime;

            for (int index = 0; index < heroesData.count; index++)
            {
                HeroController hero = heroesData.heroes[index];

                if (hero.PlayerIndex >= 0)
                {
                    hero.UpdateState(deltaTime);
                }
            }
        }

        /// <summary>
        /// Average position of player-driven heroes in both sets, with non-player slots skipped.
        /// For example, heroes at (0,0) and (10,0) give (5,0).
        /// </summary>
        private Vector2 GetHeroesCenter(HeroArrayData aliveHeroesData, HeroArrayData deadHeroesData)
        {
            Vector2 result = Vector2.zero;
            int count = 0;

            for (int index = 0; index < aliveHeroesData.count; index++)
            {
                if (aliveHeroesData.heroes[index].PlayerIndex >= 0)
                {
                    result += aliveHeroesData.positions[index];
                    count++;
                }
            }

            for (int index = 0; index < deadHeroesData.count; index++)
            {
                if (deadHeroesData.heroes[index].PlayerIndex >= 0)
                {
                    result += deadHeroesData.positions[index];
                    count++;
                }
            }

            // With no player heroes the sum stays zero and no division happens, so the center is
            // (0,0).
            if (count > 0)
            {
                result /= count;
            }

            return result;
        }
    }
}
