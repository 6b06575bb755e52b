/*
 * At Awake, spawns the prefab once as this object's child, then destroys only this component.
 */
using UnityEngine;

public class PrefabInstantiater : MonoBehaviour
{
    [SerializeField]
    private GameObject prefabToInstantiate;
    [SerializeField]
    private bool worldPositionStays;

    private void Awake()
    {
        Instantiate(prefabToInstantiate, transform, worldPositionStays);
        Destroy(this);
    }
}
