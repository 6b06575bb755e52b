/*
 * Lists game modes with sequential values 0 to 2, not bit flags.
 */
using UnityEngine;


public enum ModeType
{
	Survival,
	Td,
	Coop
}
