// Stand-in for the coverage workspace's settings of the web proxy through which an HTML report loads its scripts.
namespace JetBrains.dotCover.Workspace.Contract.Infrastructure
{
  public sealed class CustomWebProxySettings
  {
  }
}
