/*
 * Exposes an inspector-set obstacle radius as read-only to other code.
 */
using UnityEngine;

public class ObstacleComponent : MonoBehaviour
{
	[SerializeField]
	private float radius;

	public float Radius { get { return radius; } }
}
