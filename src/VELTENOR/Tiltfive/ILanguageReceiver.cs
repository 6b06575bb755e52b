/*
 * Exposes a language as a Unity SystemLanguage value, read through Language.
 */
using UnityEngine;

namespace VELTENOR.Tiltfive {
  public interface ILanguageReceiver {
    SystemLanguage Language { get; }
  }
}
