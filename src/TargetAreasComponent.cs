/*
 * Stores target areas in local coordinates and yields them in world XZ space, relative to this
 * object's position and Y rotation.
 */
using System.Collections.Generic;
using UnityEngine;

public class TargetAreasComponent : MonoBehaviour
{
	[SerializeField]
	private TargetArea[] targetAreas;

	public int Count => targetAreas.Length;
	public TargetArea[] TargetAreasLocal => targetAreas;

	public IEnumerable<TargetArea> TargetAreas
	{
		get
		{
			var rootPosition = transform.position.XZ();
			// Negating the Y angle maps Unity's clockwise-from-above Y rotation onto the 2D plane,
			// where a positive Z rotation turns counter-clockwise.
			var rotation = Quaternion.Euler(0, 0, -transform.rotation.eulerAngles.y);

			for (var i = 0; i < targetAreas.Length; ++i)
			{
				var position = targetAreas[i].Position;
				position = rotation * position;
				position += rootPosition;

				var target = targetAreas[i].Target;
				target = rotation * target;
				target += rootPosition;

				yield return new TargetArea(position, target, targetAreas[i].Radius);
			}
		}
	}
}
