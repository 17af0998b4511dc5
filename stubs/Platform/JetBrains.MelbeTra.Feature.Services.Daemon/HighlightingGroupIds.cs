// Stand-in for the language engine's groups of highlightings, each a class whose name is its id.
namespace JetBrains.MelbeTra.Feature.Services.Daemon
{
  public static class HighlightingGroupIds
  {
    [RegisterStaticHighlightingsGroup]
    public sealed class IdentifierHighlightings
    {
    }
  }
}
