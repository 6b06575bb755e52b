/*
 * Holds per-hero tuning values set in the editor as an asset: movement speed, hp and armor
 * defaults, the vertical range for being alive, melee values, radius, resurrection timing and the
 * announcements for the avenged, revive and died events, all exposed read-only.
 */
using UnityEngine;
using CustomAttributes;

[CreateAssetMenu(fileName = "HeroConfig", menuName = "ScriptableObjects/HeroConfig")]
public sealed class HeroConfig : ScriptableObject
{
    [SerializeField]
    private float speed;

    [Header("Speed")]
    [SerializeField]
    private float maxSpeedMultiplier = 1f;

    [Header("hp")]
    [SerializeField]
    private int defaultMaxHp;

    [Header("Armor")]
    [SerializeField]
    private int defaultMaxArmor;

    [Header("Alive y range")]
    [SerializeField]
    private float minAliveY;

    [SerializeField]
    private float maxAliveY;

    [Header("Attack")]
    [SerializeField]
    private float meleeDamage;

    [SerializeField]
    private float meleeAttackRadius;

    [Header("Radius")]
    [SerializeField]
    private float radius;

    /// <summary>
    /// Both resurrect values default to 2 in a new asset until edited.
    /// </summary>
    [Header("Resurrect")]
    [SerializeField]
    private float resurrectDuration = 2f;

    [SerializeField]
    private float resurrectDistance = 2f;

    [Header("Announcer")]
    [SerializeField]
    private AnnouncementInfo avengedAnnouncement;

    [SerializeField]
    private AnnouncementInfo reviveAnnouncement;

    [SerializeField]
    private AnnouncementInfo diedAnnouncement;

    public int DefaultMaxHp => defaultMaxHp;

    public float MaxSpeedMultiplier => maxSpeedMultiplier;

    public float Speed => speed;

    public int DefaultMaxArmor => defaultMaxArmor;

    public float MinAliveY => minAliveY;

    public float MaxAliveY => maxAliveY;

    public float MeleeDamage => meleeDamage;

    public float MeleeAttackRadius => meleeAttackRadius;

    /// <summary>
    /// DoppelgangerController rounds this up to whole hexes when it reserves its area.
    /// </summary>
    public float Radius => radius;

    public float ResurrectDuration => resurrectDuration;

    public float ResurrectDistance => resurrectDistance;

    /// <summary>
    /// Squared so callers can compare it against a squared distance without taking a square root;
    /// the default distance 2 gives 4.
    /// </summary>
    public float ResurrectDistanceSqr => resurrectDistance * resurrectDistance;

    public AnnouncementInfo AvengedAnnouncement => avengedAnnouncement;

    public AnnouncementInfo ReviveAnnouncement => reviveAnnouncement;

    public AnnouncementInfo DiedAnnouncement => diedAnnouncement;
}
