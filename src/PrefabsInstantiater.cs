/*
 * In Awake, instantiates each configured prefab as a child of this transform, passing its
 * worldPositionStays flag, then removes only this component, leaving the spawned children in
 * place.
 */
using CustomAttributes;
using UnityEngine;

public class PrefabsInstantiater : MonoBehaviour
{
    [SerializeField]
    [Expand(false, false, "prefab", "worldPositionStays")]
    private PrefabInfo[] prefabs = default;

    private void Awake()
    {
        for (int i = 0; i < prefabs.Length; i++)
        {
            PrefabInfo info = prefabs[i];

            Instantiate(info.prefab, transform, info.worldPositionStays);
        }

        Destroy(this);
    }

    [System.Serializable]
    private struct PrefabInfo
    {
        public GameObject prefab;
        public bool worldPositionStays;
    }
}
