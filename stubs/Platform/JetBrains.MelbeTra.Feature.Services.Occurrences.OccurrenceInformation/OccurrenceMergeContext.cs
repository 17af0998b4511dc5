// Stand-in for the product's context by which a result browser merges occurrences (none: Empty).
using JetBrains.MelbeTra.Feature.Services.Occurrences;

namespace JetBrains.MelbeTra.Feature.Services.Occurrences.OccurrenceInformation
{
  public sealed class OccurrenceMergeContext
  {
    public static readonly OccurrenceMergeContext Empty = new OccurrenceMergeContext();

    private OccurrenceMergeContext()
    {
    }

    /// <summary>The context of the occurrence: it merges with none but itself.</summary>
    public OccurrenceMergeContext(IOccurrence occurrence)
    {
      Occurrence = occurrence;
    }

    public IOccurrence Occurrence { get; }
  }
}
