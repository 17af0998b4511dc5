// Stand-in for the product's context of an occurrence browser's presenter, made of the theme and the manager of what is
// known of occurrences.
using JetBrains.Application.UI.Components.Theming;
using JetBrains.MelbeTra.Feature.Services.Occurrences.OccurrenceInformation;

namespace JetBrains.MelbeTra.Feature.Services.Occurrences
{
  public class OccurrenceBrowserPresenterContext : IOccurrenceBrowserPresenterContext
  {
    public OccurrenceBrowserPresenterContext(ITheming theming, OccurrenceInformationManager occurrenceInformationManager)
    {
      OccurrenceInformationManager = occurrenceInformationManager;
    }

    public OccurrenceInformationManager OccurrenceInformationManager { get; }
  }
}
