namespace VELTENOR.Tiltfive {
  /// <summary>
  /// Get returns raw bytes for a texture name, and Load reports success as a bool.
  /// </summary>
  public interface IAniTextureReceiver {
    bool Load();
    void Unload();
    byte[] Get(string textureName);
  }
}
