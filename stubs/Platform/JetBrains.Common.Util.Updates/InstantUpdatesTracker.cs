// Stand-in for the platform's update check against the maker's update service. The service is not rebuilt: the check
// asks no server and finds no update.
namespace JetBrains.Common.Util.Updates
{
  public static class InstantUpdatesTracker
  {
    public static void CheckForUpdates(ProductDetails product, ConsoleUpdatesHandler handler)
    {
    }
  }
}
