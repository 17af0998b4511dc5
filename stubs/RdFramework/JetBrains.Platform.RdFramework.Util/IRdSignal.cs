// Stand-in for the protocol framework's signal: a source whose values reach the other side too.
namespace JetBrains.Platform.RdFramework.Util
{
  public interface IRdSignal<T> : ISource<T>
  {
  }
}
