// Stand-in for the product's filters of an occurrence browser's results (kept only here).
namespace JetBrains.MelbeTra.Feature.Services.Occurrences
{
  public interface IOccurrenceFilters
  {
  }
}
