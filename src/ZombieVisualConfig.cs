/*
 * Asset listing materials for zombie looks; GetRandomMaterial returns a uniformly random entry, or
 * null when the list is empty.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "ZombieVisualConfig", menuName = "ScriptableObjects/ZombieVisualConfig")]
public class ZombieVisualConfig : ScriptableObject
{
    [SerializeField]
    private List<Material> materials;

    public Material GetRandomMaterial()
    {
        var count = materials.Count;
        if (count > 0)
        {
            return materials[UnityEngine.Random.Range(0, count)];
        }

        return null;
    }
}
