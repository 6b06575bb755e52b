/*
 * Add returns an index that SetPosition, GetPosition and SetColor then take; Draw renders the
 * elements.
 */
using UnityEngine;

namespace VELTENOR.Tiltfive {
  public interface IMeshRenderer {
    int Add(Vector3 position);
    void SetPosition(int index, Vector3 position);
    Vector3 GetPosition(int index);
    void SetColor(int index, Color color);
    void Draw();
  }
}
