/*
 * Holds one target area's position, target and radius, which ZombiesManager.Init reads to create
 * target area entities.
 */
using UnityEngine;

public class TargetAreaComponent : MonoBehaviour
{
	[SerializeField]
	private Vector2 position = Vector2.zero;

	[SerializeField]
	private Vector2 target = Vector2.zero;

	[SerializeField]
	private float radius;

	public Vector2 Position => position;
	public Vector2 Target => target;
	public float Radius => radius;
}
