// Stand-in for the language engine's provider of the views of a filter of code completion's CLR symbols (an engine, not
// rebuilt): the interactive UI gives the page that sets a filter up and the view of a filter in the list.
using System.Windows.Controls;
using JetBrains.MelbeTra.Feature.Services.CodeCompletion.Infrastructure.Filters.CustomFilters;

namespace JetBrains.MelbeTra.Features.Intellisense.CodeCompletion.Filters.Clr
{
  public abstract class ClrSymbolsFilterSettingsViewProviderBase
  {
    public abstract CustomFilterConfigurationPage CreateConfigurationPage(ClrSymbolsFilter clrSymbolsFilter);

    public abstract Control CreateFilterView(ClrSymbolsFilter clrSymbolsFilter);
  }
}
