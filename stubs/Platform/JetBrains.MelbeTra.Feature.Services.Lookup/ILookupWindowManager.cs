// Stand-in for the code completion engine's manager of lookup windows (an engine, not rebuilt), which typing assists
// are handed.
namespace JetBrains.MelbeTra.Feature.Services.Lookup
{
  public interface ILookupWindowManager
  {
  }
}
