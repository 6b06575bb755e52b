/*
 * Flags for four spawn points; SpawnPoint1 with SpawnPoint3 is 0b0101, and no member is zero.
 */
using System;

[Flags]
public enum SpawnPointType
{
    SpawnPoint1 = 0b0001,
    SpawnPoint2 = 0b0010,
    SpawnPoint3 = 0b0100,
    SpawnPoint4 = 0b1000,
}
