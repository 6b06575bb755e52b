/*
 * Loads font info for a system language and returns it by font name.
 */
using UnityEngine;

namespace VELTENOR.Tiltfive {
  public interface IFontInfoReceiver {
    bool Load(SystemLanguage language);
    void Unload();
    FontInfo Get(string fontName);
  }
}
