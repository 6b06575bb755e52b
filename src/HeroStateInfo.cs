/*
 * Holds one hero's mutable runtime state: movement and aiming switches, hp and armor with their
 * limits, damage multipliers, perk effect flags, dodge and death chances, target priority, control
 * flips and named speed multipliers. The fields are public and written directly by other code, and
 * a DoppelgangerController can share one instance with its source hero.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using CustomAttributes;
using VELTENOR.Entities;

[Serializable]
public sealed class HeroStateInfo
{
	[Header("Moving/Aiming")]
	[SerializeField, ReadOnly]
	public bool movingEnabled;

	[SerializeField, ReadOnly]
	public bool aimingEnabled;

	[SerializeField, ReadOnly]
	public bool polymorphicEnambled;

	[Header("Hp")]
	[SerializeField, ReadOnly]
	public float hp;

	[SerializeField, ReadOnly]
	public float maxHp;

	[SerializeField, ReadOnly]
	public float hpRegen;

	[Header("Armor")]
	[SerializeField, ReadOnly]
	public float armor;

	[SerializeField, ReadOnly]
	public float maxArmor;

	[SerializeField, ReadOnly]
	public bool armorEnabled;

	[Header("Damage")]
	[SerializeField, ReadOnly]
	public float meleeDamageMultiplier;

	[SerializeField, ReadOnly]
	public float enemyDamageMultiplier;

	[Header("Perks effects")]
	[SerializeField, ReadOnly]
	public bool bloodyBullets;

	[SerializeField, ReadOnly]
	public bool untouchable;

	[SerializeField, ReadOnly]
	public bool minesweeper;

	[SerializeField, ReadOnly]
	public bool rainbowBlast;

	[SerializeField, ReadOnly]
	public bool arsenalUnlocked;

	[SerializeField, ReadOnly]
	public bool deadlyTouch;

	[SerializeField, ReadOnly]
	public bool rambo;

	[SerializeField, ReadOnly]
	public bool reloadingBoost;

	[SerializeField, ReadOnly]
	public bool deathExplosion;

	[SerializeField, ReadOnly]
	public float dodgeChance;

	[SerializeField, ReadOnly]
	public float perAttackDeathChance;

	[SerializeField, ReadOnly]
	public bool revive;

	[SerializeField, ReadOnly]
	public bool noclip;

	[SerializeField, ReadOnly]
	public ZombieTargetPriority priority;

	[SerializeField, ReadOnly]
	public bool flipSticks;

	[SerializeField, ReadOnly]
	public bool flipControls;

	/// <summary>
	/// Keyed by string so that several sources can each hold their own entry; Unity does not
	/// serialize Dictionary fields, so these entries exist only at runtime.
	/// </summary>
	public Dictionary<string, float> speedMultipliers = new Dictionary<string, float>();
}
