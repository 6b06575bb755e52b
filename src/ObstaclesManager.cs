/*
 * Scene-wide manager that, during Init, turns tagged scene obstacles into entities. Objects tagged
 * with obstacleTag feed the general obstacles system, and those tagged with heroObstacleTag feed
 * the hero obstacles system. Each object's ObstaclesComponent yields world-space circles, and each
 * circle becomes one new entity holding its position and radius. The positions are read once here,
 * so obstacles moved later keep their registered positions.
 */
using CustomAttributes;
using VELTENOR.Entities;
using UnityEngine;

public class ObstaclesManager : SceneSingletonBehaviour<ObstaclesManager>
{
    [Header("Tags")]
    [SerializeField, TagAsString]
    private string obstacleTag = "";

    [SerializeField, TagAsString]
    private string heroObstacleTag = "";

    protected override void Init()
    {
        // Every object carrying this tag is expected to have an ObstaclesComponent, since the
        // result of GetComponent is used without a check.
        GameObject[] obstaclesGO = GameObject.FindGameObjectsWithTag(obstacleTag);

        foreach (GameObject staticObstacleGO in obstaclesGO)
        {
            ObstaclesComponent component = staticObstacleGO.GetComponent<ObstaclesComponent>();

            foreach (Obstacle obstacle in component.Obstacles)
            {
                SystemsManager.Instance.ObstaclesSystem.CreateEntity(new Entity(), new ObstacleEntityData
                {
                    position = obstacle.Position,
                    radius = obstacle.Radius
                });
            }
        }

        // This is the same pass as above, but these circles go to the hero obstacles system.
        GameObject[] heroObstaclesGO = GameObject.FindGameObjectsWithTag(heroObstacleTag);

        foreach (GameObject staticObstacleGO in heroObstaclesGO)
        {
            ObstaclesComponent component = staticObstacleGO.GetComponent<ObstaclesComponent>();

            foreach (Obstacle obstacle in component.Obstacles)
            {
                SystemsManager.Instance.HeroObstaclesSystem.CreateEntity(new Entity(), new ObstacleEntityData
                {
                    position = obstacle.Position,
                    radius = obstacle.Radius
                });
            }
        }
    }

}
