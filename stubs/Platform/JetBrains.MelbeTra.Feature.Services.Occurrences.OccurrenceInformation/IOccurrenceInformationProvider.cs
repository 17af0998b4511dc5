// Stand-in for the product's feature part that tells a result browser where an occurrence lies (its type member, type,
// namespace, range, project element and file), for the occurrences it applies to.
using JetBrains.MelbeTra.Feature.Services.Occurrences;
using JetBrains.MelbeTra.Psi;
using JetBrains.MelbeTra.Psi.Pointers;
using JetBrains.ProjectModel;
using JetBrains.Util;

namespace JetBrains.MelbeTra.Feature.Services.Occurrences.OccurrenceInformation
{
  public interface IOccurrenceInformationProvider
  {
    IDeclaredElementEnvoy GetTypeMember(IOccurrence occurrence);
    IDeclaredElementEnvoy GetTypeElement(IOccurrence occurrence);
    IDeclaredElementEnvoy GetNamespace(IOccurrence occurrence);
    OccurrenceMergeContext GetMergeContext(IOccurrence occurrence);
    TextRange GetTextRange(IOccurrence occurrence);
    ProjectModelElementEnvoy GetProjectModelElementEnvoy(IOccurrence occurrence);
    SourceFilePtr GetSourceFilePtr(IOccurrence occurrence);
    bool IsApplicable(IOccurrence occurrence);
  }
}
