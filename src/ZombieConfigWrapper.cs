/*
 * Asset holding a ZombieConfig; Config returns a copy, because the struct is passed by value.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "ZombieConfig", menuName = "ScriptableObjects/ZombieConfig")]
public class ZombieConfigWrapper : ScriptableObject
{
    [SerializeField]
    private ZombieConfig config;
    public ZombieConfig Config { get { return config; } }
}
