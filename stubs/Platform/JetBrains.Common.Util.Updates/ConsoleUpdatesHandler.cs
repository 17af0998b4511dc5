// Stand-in for the platform's console handler of update news; no update service answers here, so it gets none.
namespace JetBrains.Common.Util.Updates
{
  public sealed class ConsoleUpdatesHandler
  {
    public static readonly ConsoleUpdatesHandler Instance = new ConsoleUpdatesHandler();

    private ConsoleUpdatesHandler()
    {
    }
  }
}
