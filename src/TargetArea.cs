using UnityEngine;

/// <summary>
/// Represents an area where the target is located
/// </summary>
[System.Serializable]
public struct TargetArea
{
	/// <summary>
	/// Current target position
	/// </summary>
	[SerializeField]
	private Vector2 position;

	/// <summary>
	/// Target position to which moves the area
	/// </summary>
	[SerializeField]
	private Vector2 target;

	/// <summary>
	/// Radius of the area
	/// </summary>
	[SerializeField]
	private float radius;

	/// <summary>
	/// Current target position
	/// </summary>
	public Vector2 Position => position;

	/// <summary>
	/// Target position to which moves the area
	/// </summary>
	public Vector2 Target => target;

	/// <summary>
	/// Radius of the area
	/// </summary>
	public float Radius => radius;

	/// <summary>
	/// Kept so distance checks can compare squared lengths with no square root.
	/// </summary>
	public float RadiusSqr
	{
		get;
		private set;
	}

	/// <summary>
	/// Constructor
	/// </summary>
	public TargetArea(Vector2 position, Vector2 target, float radius)
	{
		this.position = position;
		this.target = target;
		this.radius = radius;
		// Radius 3 gives RadiusSqr 9.
		RadiusSqr = radius * radius;
	}
}
