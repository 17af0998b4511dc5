// Stand-in for the SDK helper's contract of the MSBuild task that finds installed products; the task is only named by it.
namespace JetBrains.Platform.SDK.Helper
{
  public interface IInstalledProductsDiscoveryTask
  {
  }
}
