/*
 * Keeps one pool of WeaponController instances for each WeaponType, built from the prefab list
 * under the object found by weaponsRootTag. InstantiateWeapon takes a pooled weapon and prepares
 * it with the caller's WeaponStateInfo. DestroyWeapon clears the weapon and returns it to the pool
 * for its type.
 */
using System;
using System.Collections.Generic;
using CustomAttributes;
using UnityEngine;

public class WeaponsManager : SceneSingletonBehaviour<WeaponsManager>
{
    [Header("Tags")]

    [SerializeField]
    [TagAsString]
    private string weaponsRootTag = "";

    [Header("Weapon prefabs")]

    [SerializeField]
    private WeaponController[] weaponsPrefabs;

    private Transform weaponsTransform;

    private Dictionary<WeaponType, Pool<WeaponController>> weaponsPools = new Dictionary<WeaponType, Pool<WeaponController>>();

    protected override void Init()
    {
        weaponsTransform = GameObject.FindGameObjectWithTag(weaponsRootTag).transform;

        foreach (var prefab in weaponsPrefabs)
        {
            // A later prefab with the same Type replaces the earlier pool. New weapons are created
            // under the root and have Init run on them; released weapons go back under the root
            // and are deactivated.
            weaponsPools[prefab.Type] = new Pool<WeaponController>(1,
                () => {
                    var weapon = UnityEngine.Object.Instantiate(prefab, weaponsTransform);
                    weapon.Init();

                    return weapon;
                },
                value => UnityEngine.Object.Destroy(value.gameObject),
                value => value.gameObject.SetActive(true),
                value => { value.transform.SetParent(weaponsTransform, false); value.gameObject.SetActive(false); });
        }
    }

    /// <summary>
    /// The dictionary indexer throws KeyNotFoundException when no prefab of that type was listed.
    /// </summary>
    public WeaponController InstantiateWeapon(WeaponType type, WeaponStateInfo stateInfo)
    {
        var result = weaponsPools[type].GetNewObject();
        result.PrepareToStart(stateInfo);

        return result;
    }

    public void DestroyWeapon(WeaponController weapon)
    {
        weapon.PrepareToFinish();

        weaponsPools[weapon.Type].Release(weapon);
    }
}
