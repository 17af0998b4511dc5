// Stand-in for the protocol framework's id source: each side hands out ids that the other never does.
namespace JetBrains.Platform.RdFramework
{
  public interface IIdentities
  {
    long Next();
  }
}
