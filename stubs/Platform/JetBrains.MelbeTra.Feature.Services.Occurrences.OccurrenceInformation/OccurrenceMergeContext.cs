// Stand-in for the product's context by which a result browser merges occurrences (none: Empty).
namespace JetBrains.MelbeTra.Feature.Services.Occurrences.OccurrenceInformation
{
  public sealed class OccurrenceMergeContext
  {
    public static readonly OccurrenceMergeContext Empty = new OccurrenceMergeContext();
  }
}
