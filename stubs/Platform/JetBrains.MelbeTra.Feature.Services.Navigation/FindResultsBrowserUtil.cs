// Stand-in for the IDE's find results window (a window of the host, not rebuilt): a descriptor of search results handed
// to it is shown there; the stand-in keeps the last one.
namespace JetBrains.MelbeTra.Feature.Services.Navigation
{
  public static class FindResultsBrowserUtil
  {
    /// <summary>The descriptor of the results shown last.</summary>
    public static object LastShown { get; private set; }

    public static void ShowResults(object descriptor) => LastShown = descriptor;
  }
}
