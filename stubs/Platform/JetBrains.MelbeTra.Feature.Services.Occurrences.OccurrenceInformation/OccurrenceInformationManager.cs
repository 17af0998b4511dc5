// Stand-in for the product's manager of what the occurrence information providers tell of an occurrence: the answer
// of the first provider that applies to it.
using System.Collections.Generic;
using System.Linq;
using JetBrains.ProjectModel;

namespace JetBrains.MelbeTra.Feature.Services.Occurrences.OccurrenceInformation
{
  [SolutionComponent]
  public class OccurrenceInformationManager
  {
    private readonly IList<IOccurrenceInformationProvider> myProviders;

    public OccurrenceInformationManager(IEnumerable<IOccurrenceInformationProvider> providers)
    {
      myProviders = providers.ToList();
    }

    /// <summary>The first provider that applies to the occurrence; null for none.</summary>
    public IOccurrenceInformationProvider GetProvider(IOccurrence occurrence) =>
      myProviders.FirstOrDefault(provider => provider.IsApplicable(occurrence));

    /// <summary>The project element that the occurrence lies in; null when no provider applies.</summary>
    public ProjectModelElementEnvoy GetProjectModelElementEnvoy(IOccurrence occurrence) =>
      myProviders.FirstOrDefault(provider => provider.IsApplicable(occurrence))?.GetProjectModelElementEnvoy(occurrence);
  }
}
