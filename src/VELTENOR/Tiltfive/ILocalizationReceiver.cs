/*
 * Returns a string-to-string dictionary of localized texts for a locale name.
 */
using System.Collections.Generic;

namespace VELTENOR.Tiltfive {
  public interface ILocalizationReceiver {
    Dictionary<string, string> Get(string localeName);
  }
}
