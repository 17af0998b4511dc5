// Stand-in for the protocol framework's source of values: what is fired goes to the handlers advised.
namespace JetBrains.Platform.RdFramework.Util
{
  public interface ISource<T> : ISink<T>
  {
    void Fire(T value);
  }
}
