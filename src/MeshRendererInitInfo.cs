/*
 * Groups a mesh, material, shadow options, rotation and batch counts for serialization.
 */
using UnityEngine;


[System.Serializable]
public struct MeshRendererInitInfo
{
	public Mesh mesh;
	public Material material;
	public UnityEngine.Rendering.ShadowCastingMode shadowCastingMode;
	public bool receiveShadows;
	public Vector3 rotation;
	public int batchSize;
	public int batchCount;
}
