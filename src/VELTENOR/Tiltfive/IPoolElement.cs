/*
 * Pool element lifecycle of Init, PrepareToStart and PrepareToFinish; the generic variants differ
 * only in passing one, two or three typed arguments to PrepareToStart.
 */
namespace VELTENOR.Tiltfive {
  public interface IPoolElement {
    void Init();
    void PrepareToStart();
    void PrepareToFinish();
  }

  public interface IPoolElement<T> {
    void Init();
    void PrepareToStart(T value);
    void PrepareToFinish();
  }

  public interface IPoolElement<T1, T2> {
    void Init();
    void PrepareToStart(T1 value1, T2 value2);
    void PrepareToFinish();
  }

  public interface IPoolElement<T1, T2, T3> {
    void Init();
    void PrepareToStart(T1 value1, T2 value2, T3 value3);
    void PrepareToFinish();
  }
}
