// Stand-in for the completion engine's cache shared by the lookup windows' painters (an engine, not rebuilt; it holds
// nothing here).
namespace JetBrains.MelbeTra.Feature.Services.Lookup
{
  public class LookupWindowsSharedCache
  {
  }
}
