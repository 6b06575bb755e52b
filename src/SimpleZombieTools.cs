/*
 * Shared constants for simple zombies: the Action states used by the controller's state machine,
 * the integers written to the animator's Action parameter, hashed parameter IDs and animation name
 * prefixes.
 */
using UnityEngine;

public static class SimpleZombieTools
{
	public enum Action : int
	{
		Empty,
		Idle,
		Walk,
		Run,
		Attack,
		Dying,
		Dead,
		ForceIdle,
		ReceiveDamage,
	}

	/// <summary>
	/// The idle pose is shown below this value of actual speed over preferred speed, times
	/// freezing.
	/// </summary>
	public const float speedToTransitionToIdle = 0.01f;

	public const float animationTransitionTime = 0.2f;

	/// <summary>
	/// Animator values differ from the enum: Action.Idle is 1 but writes 0, so map through these
	/// constants.
	/// </summary>
	public const int parameterActionValueIdle = 0;
	public const int parameterActionValueWalk = 1;
	public const int parameterActionValueRun = 2;
	public const int parameterActionValueAttack = 3;
	public const int parameterActionValueReceiveDamage = 4;
	public const int parameterActionValueDying = 5;
	public const int parameterActionValueDead = 6;

	public static readonly int parameterActionHash = Animator.StringToHash("Action");
	public static readonly int parameterVariantWeightHash = Animator.StringToHash("VariantWeight");

	public const string actionNameIdle = "Idle_";
	public const string actionNameWalk = "Walk_";
	public const string actionNameRun = "Run_";
	public const string actionNameAttack = "Attack_";
	public const string actionNameReceiveDamage = "TakeDamage_";
	public const string actionNameDying = "Dying_";

	public const string actionNameBombermanIdle = "BombermanIdle_";
	public const string actionNameBombermanRun = "BombermanRun_";
	public const string actionNameBombermanReceiveDamage = "BombermanTakeDamage_";
}
