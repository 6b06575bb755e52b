/*
 * Holds obstacle circles stored relative to this object and yields them in world space on the XZ
 * plane. The world positions are rotated by the object's yaw and offset by its position.
 */
using CustomAttributes;
using UnityEngine;
using System.Collections.Generic;

public class ObstaclesComponent : MonoBehaviour
{
    [SerializeField, Expand(false, true, "position", "radius")]
    private Obstacle[] obstacles;

    public IEnumerable<Obstacle> Obstacles
    {
        get
        {
            // The values are recomputed on each enumeration, so they follow the transform as it is
            // at that moment.
            Vector2 rootPosition = MathTools.XZ(transform.position);
            // The rotation is about Z by the negative yaw, because the 2D points stand for X and
            // Z. With a yaw of 90, a local (1,0) becomes (0,-1) before the root is added.
            Quaternion rotation = Quaternion.Euler(0, 0, -transform.rotation.eulerAngles.y);

            for (int i = 0; i < obstacles.Length; i++)
            {
                Vector2 pos = obstacles[i].Position;
                pos = rotation * pos;
                pos += rootPosition;
                yield return new Obstacle(pos, obstacles[i].Radius);
            }
        }
    }

    /// <summary>
    /// This returns the serialized array itself, so changes to it alter the component's data.
    /// </summary>
    public Obstacle[] ObstaclesLocal
    {
        get { return obstacles; }
    }

    public int Count
    {
        get { return obstacles.Length; }
    }
}
