/*
 * Single-bit feature switches on bits 0 through 12 that combine into a set; no member names zero.
 */
using System;

namespace VELTENOR.Tiltfive {
  [Flags]
  public enum FeatureType {
    Cheats = 1 << 0,
    HiFont = 1 << 1,
    ButtonInput = 1 << 2,
    TouchInput = 1 << 3,
    Achievements = 1 << 4,
    Leaderboards = 1 << 5,
    Streaming = 1 << 6,
    Multiplayer = 1 << 7,
    Vibration = 1 << 8,
    ManualExit = 1 << 9,
    ShowVersion = 1 << 10,
    ScenesStripping = 1 << 11,
    MobileInput = 1 << 12,
  }
}
