/*
 * Runs a timed weapon-unlock progression and shows every unlocked weapon as a permanent bonus.
 * OnLoaded reads the saved unlock list and queues the configured entries that are still locked.
 * Update advances an in-game clock only while not paused, and CheckUnlock moves entries whose time
 * has come into the saved list. StartArsenal places each unlocked weapon on a marker layout chosen
 * by how many are unlocked; while paused, Update respawns any that were deactivated, and
 * FinishArsenal hides them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CustomAttributes;
using UnityEngine;

public class ArsenalManager : SceneSingletonBehaviour<ArsenalManager>
{
	[Serializable]
	private class WeaponUnlockInfo
	{
		public BonusTypeInfo type;

		/// <summary>
		/// Seconds of unpaused in-game time (timeInGame) after which this entry unlocks.
		/// </summary>
		public float timeToUnlock;

		[SerializeField]
		[EnumAsString(typeof(LocalizationKey), new string[] { "WEAPON" })]
		private string weaponNameId = "";

		public string WeaponNameId => weaponNameId;
	}

	[Serializable]
	private class UnlockedWeapons
	{
		public List<BonusTypeInfo> weapons;
	}

	[Serializable]
	private struct Markers
	{
		[SerializeField]
		public Vector2[] positions;
	}

	[Header("Weapon timers")]
	[SerializeField]
	private List<WeaponUnlockInfo> weaponsUnlockInfo;

	/// <summary>
	/// Indexed by unlocked-weapon count minus one: entry k-1 is the layout for k weapons and needs
	/// at least k positions, e.g. three unlocked weapons use markers[2].positions[0], [1] and [2].
	/// </summary>
	[Header("Markers to instantiate")]
	[SerializeField]
	private Markers[] markers;

	/// <summary>
	/// Starts true, so the unlock clock does not run until Resume is called.
	/// </summary>
	[Header("Dev")]
	[SerializeField]
	[ReadOnly]
	private bool paused = true;

	[SerializeField]
	[ReadOnly]
	private float timeInGame;

	[SerializeField]
	[ReadOnly]
	private UnlockedWeapons unlockedWeapons;

	/// <summary>
	/// Parallel to unlockedWeapons.weapons: slot i holds the bonus spawned for weapon i, which
	/// Update relies on when it replaces one.
	/// </summary>
	private List<BaseBonusController> bonuses = new List<BaseBonusController>();

	private List<WeaponUnlockInfo> weaponsToUnlock = new List<WeaponUnlockInfo>();

	protected override void Init()
	{
		// Subscribes before the first manual load so that every later save reload rebuilds the
		// unlock state as well.
		AutoSingletonBehaviour<SaveManager>.Instance.OnAfterLoad += OnLoaded;
		OnLoaded();
	}

	public void OnLoaded()
	{
		unlockedWeapons = JsonUtility.FromJson<UnlockedWeapons>(SaveTools.GetString(PrefsKey.Arsenal_Weapons, ""));
		// When parsing yields null, starts with only the pistol unlocked.
		if (unlockedWeapons == null)
		{
			unlockedWeapons = new UnlockedWeapons();
			unlockedWeapons.weapons = new List<BonusTypeInfo>();
			unlockedWeapons.weapons.Add(new BonusTypeInfo(BonusType.WeaponPistol));
		}
		weaponsToUnlock.Clear();
		// Queues each configured entry whose weapon type is absent from the unlocked list,
		// comparing by Type alone.
		foreach (WeaponUnlockInfo item in weaponsUnlockInfo)
		{
			if (unlockedWeapons.weapons.FindIndex((BonusTypeInfo value) => value.Type == item.type.Type) < 0)
			{
				weaponsToUnlock.Add(item);
			}
		}
	}

	public void StartArsenal()
	{
		timeInGame = 0f;
		bonuses.Clear();
		for (int i = 0; i < unlockedWeapons.weapons.Count; i++)
		{
			// The marker set depends on the total count, so all weapons share one layout sized for
			// that count.
			BaseBonusController baseBonusController = SceneSingletonBehaviour<BonusesManager>.Instance.Instantiate(unlockedWeapons.weapons[i].Type, markers[unlockedWeapons.weapons.Count - 1].positions[i]);
			// Infinite duration keeps the bonus from expiring on its own.
			baseBonusController.Duration = float.PositiveInfinity;
			bonuses.Add(baseBonusController);
		}
		SceneSingletonBehaviour<HexManager>.Instance.CreateStaticHexHole(Vector2.zero, 4u, 0u, true, 0.2f, 0f);
		// A second, larger hole with up set to false is added only when more than one player hero
		// is alive.
		if (SceneSingletonBehaviour<HeroesManager>.Instance.AlivePlayerHeroes.Count() > 1)
		{
			SceneSingletonBehaviour<HexManager>.Instance.CreateStaticHexHole(Vector2.zero, 5u, 0u, up: false, 0.2f, 0f);
		}
	}

	public void FinishArsenal()
	{
		foreach (BaseBonusController bonus in bonuses)
		{
			bonus.Hide();
		}
		bonuses.Clear();
		SceneSingletonBehaviour<HexManager>.Instance.ReleaseStatics(0.02f);
	}

	public void Pause()
	{
		paused = true;
	}

	public void Resume()
	{
		paused = false;
	}

	/// <summary>
	/// Rewinds only the clock; weapons already unlocked stay unlocked.
	/// </summary>
	public void Reset()
	{
		timeInGame = 0f;
	}

	private void Update()
	{
		float deltaTime = Time.deltaTime;
		// A zero frame time means game time is stopped, so neither the clock nor the respawn check
		// runs.
		if (deltaTime != 0f)
		{
			if (paused)
			{
				for (int i = 0; i < bonuses.Count; i++)
				{
					// A deactivated bonus is replaced by a fresh one of the same weapon type at
					// the same marker slot.
					if (!bonuses[i].gameObject.activeSelf)
					{
						BaseBonusController baseBonusController = SceneSingletonBehaviour<BonusesManager>.Instance.Instantiate(unlockedWeapons.weapons[i].Type, markers[unlockedWeapons.weapons.Count - 1].positions[i]);
						baseBonusController.Duration = float.PositiveInfinity;
						bonuses[i] = baseBonusController;
					}
				}
				return;
			}
			timeInGame += deltaTime;
			CheckUnlock();
		}
	}

	private void CheckUnlock()
	{
		// Walks backwards so that RemoveAt does not shift entries that have not been visited yet.
		for (int i = weaponsToUnlock.Count - 1; i >= 0; i--)
		{
			if (!(timeInGame < weaponsToUnlock[i].timeToUnlock))
			{
				// Unlocks only if the type is not already in the list, then saves the whole list
				// at once; the entry is dropped from the queue either way.
				if (unlockedWeapons.weapons.FindIndex((BonusTypeInfo value) => value.Type == weaponsToUnlock[i].type.Type) < 0)
				{
					string message = string.Format(AutoSingletonBehaviour<LocalizationManager>.Instance.Get(LocalizationKey.ANNOUNCER_UNLOCKED), AutoSingletonBehaviour<LocalizationManager>.Instance.Get(weaponsToUnlock[i].WeaponNameId));
					SceneSingletonBehaviour<AnnouncerManager>.Instance.Add(message);
					unlockedWeapons.weapons.Add(weaponsToUnlock[i].type);
					SaveTools.SetString(PrefsKey.Arsenal_Weapons, JsonUtility.ToJson(unlockedWeapons));
				}
				weaponsToUnlock.RemoveAt(i);
			}
		}
	}
}
