// Stand-in for the protocol framework's session: each one opened under a key on either side, with its model bound on
// both until it is closed.
namespace JetBrains.Platform.RdFramework.Util
{
  public interface IRdSession<TKey, TValue> : IViewableMap<TKey, TValue>
  {
  }
}
