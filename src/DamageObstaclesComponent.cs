/*
 * Holds circular obstacles as offsets local to this object and yields them in world XZ space,
 * rotated by the object's yaw and shifted by its position.
 */
using CustomAttributes;
using System.Collections.Generic;
using UnityEngine;

public class DamageObstaclesComponent : MonoBehaviour
{
	[SerializeField]
	[Expand(false, true, "position", "radius")]
	private Obstacle[] obstacles;

	[SerializeField]
	private MaterialSoundInfo materialSound;
	
	public IEnumerable<Obstacle> Obstacles 
	{
		get
		{
			Vector2 rootPosition = transform.position.XZ();
			// Unity's positive yaw turns clockwise seen from above, so rotating by minus yaw about
			// Z matches the turn in the XZ plane: at yaw 90, offset (1,0) becomes (0,-1).
			Quaternion rotation = Quaternion.Euler(0, 0, -transform.rotation.eulerAngles.y);

			for (int i = 0; i < obstacles.Length; ++i)
			{
                var position = obstacles[i].Position;
				position = rotation * (Vector3)position;
				position += rootPosition;

				yield return new Obstacle(position, obstacles[i].Radius);
			}
		}
	}

	public Obstacle[] ObstaclesLocal { get { return obstacles; } }

	public MaterialSound MaterialSound { get { return materialSound.Type; } }
}

[System.Serializable]
public struct Obstacle
{
	[SerializeField]
	private Vector2 position;

	[SerializeField]
	private float radius;

	public Vector2 Position { get { return position; } }
	public float Radius { get { return radius; } }

	public Obstacle(Vector2 position, float radius)
	{
		this.position = position;
		this.radius = radius;
	}
}
