/*
 * Finds and checks spawn positions on a round arena of radius 22 against obstacle, bonus and hero
 * data from the systems manager. A spot is accepted only if it lies inside the arena, clears
 * obstacles and bonuses by its radius plus padding, and stays clear of heroes by the minimum hero
 * distance. Accepted positions are then snapped to the hex grid.
 */
using VELTENOR.Entities;

using UnityEngine;

public static class ObstaclesTools
{
    private const float arenaRadius = 22.0f;
    /// <summary>
    /// The padding is added to the caller's radius in every obstacle and bonus test, so a radius of
    /// 1 is tested as 4.
    /// </summary>
    private const float obstaclesPadding = 3.0f;
    private const float minDistanceToHero = 4.0f;

    /// <summary>
    /// Both collision tests always run, because the non-short-circuit &amp; is used. The position
    /// is valid only when neither test hits.
    /// </summary>
    public static bool CheckPosition(Vector2 position, float radius)
    {
        return !Tools.CheckCollisionWithObstacles(position, radius + obstaclesPadding) & !Tools.CheckCollisionWithBonuses(position, radius + obstaclesPadding);
    }

    public static bool FindPosition(out Vector2 position, float radius)
    {
        // The pending dependency is completed first, so the raw data arrays read below are not
        // still being written.
        SystemsManager.Instance.Dependency.Complete();
        ObstacleArrayData obstacleArrayData;
        SystemsManager.Instance.ObstaclesSystem.GetDataArraysUnsafe(out obstacleArrayData);

        BonusArrayData bonusArrayData;
        SystemsManager.Instance.BonusesSystem.GetDataArraysUnsafe(out bonusArrayData);

        HeroArrayData heroArrayData;
        SystemsManager.Instance.HeroesSystem.GetDataArraysUnsafe(out heroArrayData);

        // The random vector comes from a square, not a disc. At the corner (1,1) it scales to
        // (22,22), whose magnitude of about 31.1 fails the arena test below, so some attempts fail
        // by design of the sampling.
        Vector2 rndVec = new Vector2(Random.Range(-1f, 1f), Random.Range(-1f, 1f));
        position = rndVec * arenaRadius;
        // The candidate is adjusted against obstacles and then bonuses. The bonus pass can move it
        // back into an obstacle, which the checks below catch.
        position = Tools.AvoidCollisions(position, radius + obstaclesPadding, obstacleArrayData.count, obstacleArrayData.positions, obstacleArrayData.radiuses);
        position = Tools.AvoidCollisions(position, radius + obstaclesPadding, bonusArrayData.count, bonusArrayData.positions, bonusArrayData.radiuses);

        bool result = true;

        // The arena test uses the adjusted position, so an adjustment that pushes a point outside
        // radius 22 also fails.
        if (position.magnitude > arenaRadius)
        {
            result = false;
        }
        else
        {
            result &= !Tools.CheckCollision(position, radius + obstaclesPadding, obstacleArrayData.count, obstacleArrayData.positions, obstacleArrayData.radiuses);
            result &= !Tools.CheckCollision(position, radius + obstaclesPadding, bonusArrayData.count, bonusArrayData.positions, bonusArrayData.radiuses);
            // Against heroes, only minDistanceToHero is used as the test radius, not the caller's
            // radius.
            result &= !Tools.CheckCollision(position, minDistanceToHero, heroArrayData.count, heroArrayData.positions, heroArrayData.radiuses);
        }

        // The hex snap is applied only on success, and after the checks.
        if (result)
            HexTools.AlignPosToHex(ref position);

        return result;
    }

    public static bool FindPositionForBoss(out Vector2 position, float radius, float areaRadius)
    {
        SystemsManager.Instance.Dependency.Complete();
        ObstacleArrayData obstacleArrayData;
        SystemsManager.Instance.ObstaclesSystem.GetDataArraysUnsafe(out obstacleArrayData);

        BonusArrayData bonusArrayData;
        SystemsManager.Instance.BonusesSystem.GetDataArraysUnsafe(out bonusArrayData);

        HeroArrayData heroArrayData;
        SystemsManager.Instance.HeroesSystem.GetDataArraysUnsafe(out heroArrayData);

        // The search is centred on the average hero position, or on the origin when there are no
        // heroes. For example, heroes at (2,0) and (4,0) give a centre of (3,0).
        Vector2 center = Vector2.zero;

        if (heroArrayData.count > 0)
        {
            for (int i = 0; i < heroArrayData.count; i++)
                center += heroArrayData.positions[i];

            center /= heroArrayData.count;
        }

        // The normalized direction times a random fraction places the point up to areaRadius + 4
        // from the centre. With areaRadius 6, that is anywhere within 10 units.
        Vector2 rndVec = new Vector2(Random.Range(-1f, 1f), Random.Range(-1f, 1f)).normalized;
        position = center + rndVec * ((areaRadius + minDistanceToHero) * Random.value);
        position = Tools.AvoidCollisions(position, radius + obstaclesPadding, obstacleArrayData.count, obstacleArrayData.positions, obstacleArrayData.radiuses);
        position = Tools.AvoidCollisions(position, radius + obstaclesPadding, bonusArrayData.count, bonusArrayData.positions, bonusArrayData.radiuses);
        // Unlike FindPosition, this also adjusts the point away from heroes by radius plus the
        // minimum hero distance, before the same checks.
        position = Tools.AvoidCollisions(position, radius + minDistanceToHero, heroArrayData.count, heroArrayData.positions, heroArrayData.radiuses);

        bool result = true;

        if (position.magnitude > arenaRadius)
        {
            result = false;
        }
        else
        {
            result &= !Tools.CheckCollision(position, radius + obstaclesPadding, obstacleArrayData.count, obstacleArrayData.positions, obstacleArrayData.radiuses);
            result &= !Tools.CheckCollision(position, radius + obstaclesPadding, bonusArrayData.count, bonusArrayData.positions, bonusArrayData.radiuses);
            result &= !Tools.CheckCollision(position, minDistanceToHero, heroArrayData.count, heroArrayData.positions, heroArrayData.radiuses);
        }

        if (result)
            HexTools.AlignPosToHex(ref position);

        return result;
    }
}
