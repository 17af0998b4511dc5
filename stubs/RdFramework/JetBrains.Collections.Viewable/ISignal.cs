// Stand-in for the protocol framework's signal: a source that its owner fires.
namespace JetBrains.Collections.Viewable
{
  public interface ISignal<T> : ISource<T>
  {
    void Fire(T value);
  }
}
