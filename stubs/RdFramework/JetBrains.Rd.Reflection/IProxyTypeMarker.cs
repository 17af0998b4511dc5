// Stand-in for the protocol framework's mark of a proxy class that the proxy generator made for an interface.
namespace JetBrains.Rd.Reflection
{
  public interface IProxyTypeMarker
  {
  }
}
