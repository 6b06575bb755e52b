/*
 * Tags a scene object with the kind of spawn point it provides.
 */
using UnityEngine;

public class SpawnPointComponent : MonoBehaviour
{
	[SerializeField]
	private SpawnPointType type;

	public SpawnPointType Type => type;
}
