// Stand-in for the product's context of an occurrence browser's presenter: the manager of what is known of occurrences.
using JetBrains.MelbeTra.Feature.Services.Occurrences.OccurrenceInformation;

namespace JetBrains.MelbeTra.Feature.Services.Occurrences
{
  public interface IOccurrenceBrowserPresenterContext
  {
    OccurrenceInformationManager OccurrenceInformationManager { get; }
  }
}
