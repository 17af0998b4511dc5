// Stand-in for the product's helpers that tell where an occurrence lies (its type member, type, namespace, range,
// project element) and how it merges with others: the answers of the first provider of its solution that applies to it.
using JetBrains.MelbeTra.Psi;
using JetBrains.ProjectModel;
using JetBrains.Util;

namespace JetBrains.MelbeTra.Feature.Services.Occurrences.OccurrenceInformation
{
  public static class OccurrenceInformationEx
  {
    private static IOccurrenceInformationProvider Provider(IOccurrence occurrence) =>
      occurrence.GetSolution()?.TryGetComponent<OccurrenceInformationManager>()?.GetProvider(occurrence);

    public static IDeclaredElementEnvoy GetTypeMember(this IOccurrence occurrence) => Provider(occurrence)?.GetTypeMember(occurrence);

    public static IDeclaredElementEnvoy GetTypeElement(this IOccurrence occurrence) => Provider(occurrence)?.GetTypeElement(occurrence);

    public static IDeclaredElementEnvoy GetNamespace(this IOccurrence occurrence) => Provider(occurrence)?.GetNamespace(occurrence);

    /// <summary>The range of the occurrence; an invalid range when no provider applies.</summary>
    public static TextRange GetTextRange(this IOccurrence occurrence) => Provider(occurrence)?.GetTextRange(occurrence) ?? TextRange.InvalidRange;

    public static ProjectModelElementEnvoy GetProjectModelElementEnvoy(this IOccurrence occurrence) =>
      Provider(occurrence)?.GetProjectModelElementEnvoy(occurrence);

    /// <summary>What the occurrence merges by; the occurrence alone when no provider applies.</summary>
    public static OccurrenceMergeContext GetMergeContext(this IOccurrence occurrence) =>
      Provider(occurrence)?.GetMergeContext(occurrence) ?? new OccurrenceMergeContext(occurrence);
  }
}
