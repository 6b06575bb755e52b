/*
 * Manages the tower-defense layer: one reused bunker, a capped pool of turrets, and the money that
 * buys and sells them. Init builds the pool and a hidden bunker, then calls Reset to restore the
 * start state. Hero actions find the nearest turret through ClosestTurret and compare that
 * distance with SaleSide, which allows selling or swapping, and BuildSide, which allows placing.
 * Prices grow with the square of the active turret count.
 */
using System;
using System.Collections.Generic;
using PerkHandlers;
using UnityEngine;

public class TdManager : SceneSingletonBehaviour<TdManager>
{
    [Header("Tags")]
    [SerializeField, CustomAttributes.TagAsString]
    private string unitsRootTag = "";

    [Header("Prefabs")]
    [SerializeField] private BunkerController bunkerPrefab;
    [SerializeField] private TurretController turretPrefab;

    [Header("Settings")]
    [SerializeField] private float defaultMoney = 1500f;
    [SerializeField] private int priceConst = 250;
	[SerializeField] private int maxTurrets = 15;
    [SerializeField] private float sellScale = 0.8f;
    [SerializeField] protected AudioClip installAudioClip;
    [SerializeField] protected AudioClip removeAudioClip;
    [SerializeField] private int SaleSide = 1;
    [SerializeField] private int BuildSide = 2;
    [SerializeField] private float minDistanceToInstantiate = 4.5f;
    [SerializeField] private float maxDistanceToInstantiate = 28f;

	private BunkerController bunker;
    private Pool<TurretController> turretsPool;
    private float money;

    protected override void Init()
    {
        // The scene must contain an object carrying unitsRootTag; turrets and the bunker are
        // parented under it.
        Transform unitsRootTransform = GameObject.FindGameObjectWithTag(unitsRootTag).transform;

        // The pool holds at most maxTurrets turrets and creates each one with Init already called.
        // Its last two callbacks switch a turret's GameObject on and off.
        turretsPool = new Pool<TurretController>(maxTurrets,
            () =>
            {
                var turret = Instantiate(turretPrefab, unitsRootTransform);
                turret.Init();
                return turret;
            },
            value => Destroy(value.gameObject),
            value => value.gameObject.SetActive(true),
            value => value.gameObject.SetActive(false));

        // The bunker is created once and reused; it stays inactive until InstantiateBunker.
        bunker = Instantiate(bunkerPrefab, unitsRootTransform);
        bunker.Init();
        bunker.gameObject.SetActive(false);

        Reset();
    }

    /// <summary>
    /// Uses integer arithmetic: counts 0, 1, 2 and 3 give prices of 250, 300, 450 and 700.
    /// </summary>
    public int TurretPrice => priceConst + priceConst * turretsPool.Count * turretsPool.Count / 5;

    public void AddMoney(float value) => money += value;

    public float Money => money;

    public float MoneyMultiplier { get; set; }

    public bool CanBuy { get; set; }

    public enum Result
    {
        None,
        Instantiated,
        Sold,
    }

    public Result TryByOrSellTurret(HeroController hero)
    {
        Vector2 position = MathTools.XZ(hero.transform.position);
        float distance = float.MaxValue;
        TurretController turret = null;

        // With no turrets, the distance stays float.MaxValue, so selling is impossible and only
        // the build checks matter.
        ClosestTurret(position, out turret, out distance);

        if (distance < SaleSide)
        {
	        // A timed-weapon turret is first removed from the hero's active timed-weapon upgrade
	        // perk.
	        if (turret.IsWeaponTimed)
	        {
		        var perk = SceneSingletonBehaviour<PerksManager>.Instance.GetActivePerkHandler(hero, PerkClassType.UpgradeTurretsTimedWeapon);
		        if (perk != null && perk is IUpgradeTurretWeaponTimed)
			        (perk as IUpgradeTurretWeaponTimed).RemoveTurret(turret);
	        }
	        
	        // The turret is released before the refund is priced, so the refund uses the lower
	        // count. Selling the third turret prices it at 450, times 0.8, for a 360 refund.
	        DestroyTurret(turret);
            AddMoney(TurretPrice * sellScale * MoneyMultiplier);
            SceneSingletonBehaviour<AudioManager>.Instance.PlaySound(removeAudioClip);
            return Result.Sold;
        }

        // Between SaleSide and BuildSide nothing happens. Building also needs enough money, a free
        // slot, a distance from the world origin between the min and max, and CanBuy.
        if (distance > BuildSide && money >= TurretPrice && turretsPool.Count < maxTurrets &&
            Vector2.Distance(position, Vector2.zero) > minDistanceToInstantiate && Vector2.Distance(position, Vector2.zero) < maxDistanceToInstantiate &&
            CanBuy)
        {
            // The price is read before the turret is spawned, while the count still excludes it.
            int price = TurretPrice;
            // The hero position is snapped to the centre of its hex cell.
            Vector2 qr = HexTools.PosToQR(position);
            position = HexTools.QRtoPos((uint) qr.x, (uint) qr.y);
            
            if (InstantiateTurret(position) != null)
            {
                AddMoney(-price);
                SceneSingletonBehaviour<AudioManager>.Instance.PlaySound(installAudioClip);
                return Result.Instantiated;
            }
        }
        return Result.None;
    }

    public void Reset()
    {
        DestroyBunker();

        // Each active turret gets PrepareToFinish before the pool releases them all.
        for (int i = turretsPool.Count - 1; i >= 0; i--)
            turretsPool[i].PrepareToFinish();

        turretsPool.ReleaseAll();

        money = defaultMoney;
        MoneyMultiplier = 1;
        CanBuy = true;
    }

    public BunkerController Bunker => bunker;

    public void InstantiateBunker(HeroStateInfo heroStateInfo)
    {
        bunker.gameObject.SetActive(true);
        bunker.PrepareToStart(heroStateInfo);
    }

    /// <summary>
    /// The activeSelf guard makes sure PrepareToFinish runs only on a started bunker.
    /// </summary>
    public void DestroyBunker()
    {
        if (bunker.gameObject.activeSelf)
        {
            bunker.PrepareToFinish();
            bunker.gameObject.SetActive(false);
        }
    }

    public bool SwapWeaponWithClosestTurret(HeroController hero)
    {
		float closestDist = float.MaxValue;
		TurretController closestUnit = null;

		ClosestTurret(MathTools.XZ(hero.transform.position), out closestUnit, out closestDist);

		if (closestDist < SaleSide)
		{
			var heroWeapon = hero.GetWeapon().Type;
			int heroMagazineBullets = hero.GetWeapon().MagazineBullets;
			bool heroWeaponTimed = hero.IsWeaponTimed;

			var turretWeapon = closestUnit.GetWeapon().Type;
			int turretMagazineBullets = closestUnit.GetWeapon().MagazineBullets;
			bool turretWeaponTimed = closestUnit.IsWeaponTimed;

			// Swapping needs a weapon on both sides and a turret weapon that is not timed.
			if (heroWeapon != WeaponType.None && turretWeapon != WeaponType.None && !turretWeaponTimed)
			{
				hero.SetWeapon(turretWeapon, turretWeaponTimed);
				// Each magazine count is clamped to the receiving weapon's size; for example, 40
				// bullets moving into a 30-round weapon become 30.
				hero.GetWeapon().MagazineBullets = Mathf.Clamp(turretMagazineBullets, 0, hero.GetWeapon().MagazineSize);
				closestUnit.SetWeapon(heroWeapon, heroWeaponTimed);
				closestUnit.GetWeapon().MagazineBullets = Mathf.Clamp(heroMagazineBullets, 0, closestUnit.GetWeapon().MagazineSize);

				// A timed weapon given to the turret moves the timed-weapon perk's owner to that
				// turret.
				if (heroWeaponTimed)
				{
					var perk = SceneSingletonBehaviour<PerksManager>.Instance.GetActivePerkHandler(hero, PerkClassType.TimedWeapon);
					if (perk != null && perk is IWeaponTimed)
						(perk as IWeaponTimed).WeaponOwner = closestUnit;
				}

				return true;
			}
		}
		
		return false;
    }

	/// <summary>
	/// Yields active turrets from the highest index down and is read lazily, step by step.
	/// </summary>
	public IEnumerable<TurretController> AliveTurrets
	{
		get {
			for (int i = turretsPool.Count - 1; i >= 0; i--)
				yield return turretsPool[i];
		}
	}

    /// <summary>
    /// Cap and money checks are done by TryByOrSellTurret; this method only spawns, places, plays
    /// the effect and counts the spawn.
    /// </summary>
    public TurretController InstantiateTurret(Vector2 position)
    {
		var turret = turretsPool.GetNewObject();
        turret.transform.localPosition = MathTools.XAY(position, 0f);
        turret.PrepareToStart();

        var doppelgangerIn = SceneSingletonBehaviour<EffectsManager>.Instance.InstantiateEffect(EffectType.DoppelgangerIn);
        doppelgangerIn.transform.localPosition = MathTools.XAY(position, 0f);

        SceneSingletonBehaviour<GameStatisticManager>.Instance.TurretsSpawned++;

        return turret;
    }

    public void DestroyTurret(TurretController turret)
    {
    	// The exit effect is placed from the turret's position before the turret is finished and
    	// released.
    	var doppelgangerOut = SceneSingletonBehaviour<EffectsManager>.Instance.InstantiateEffect(EffectType.DoppelgangerOut);
        doppelgangerOut.transform.localPosition = turret.transform.localPosition;

        turret.PrepareToFinish();
		turretsPool.Release(turret);
    }

    public bool IsHeroNearTurret(HeroController hero)
    {
	    Vector2 heroPos = MathTools.XZ(hero.transform.position);
	    
	    float closestDist = float.MaxValue;
	    TurretController closestUnit = null;

	    ClosestTurret(heroPos, out closestUnit, out closestDist);

	    // Uses the same threshold as selling and swapping.
	    return closestDist < SaleSide;
    }

    /// <summary>
    /// A linear scan where ties keep the first turret found; an empty pool returns null and
    /// float.MaxValue.
    /// </summary>
    private void ClosestTurret(Vector2 position, out TurretController closestUnit, out float closestDist)
    {
        closestDist = float.MaxValue;
        closestUnit = null;

        for (int i = 0; i < turretsPool.Count; i++)
        {
            // Callers compare this with SaleSide and BuildSide as plain distances.
            float distance = Vector2.Distance(position, MathTools.XZ(turretsPool[i].transform.position));
            if (distance < closestDist)
            {
                closestUnit = turretsPool[i];
                closestDist = distance;
            }
        }
    }
}
