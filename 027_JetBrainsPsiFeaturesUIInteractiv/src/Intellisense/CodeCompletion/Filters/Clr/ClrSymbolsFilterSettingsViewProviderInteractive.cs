/*
 * A shell component that supplies the interactive WPF views for a CLR symbols filter. It creates a
 * configuration page that edits the given filter and a separate control that displays it, each
 * built around the same filter instance passed in.
 */
using System.Windows.Controls;
using JetBrains.Application;
using JetBrains.Application.Parts;
using JetBrains.MelbeTra.Features.Intellisense.CodeCompletion.Filters.Clr;

namespace JetBrains.PsiFeatures.UIInteractive.Features.Intellisense.CodeCompletion.Filters.Clr
{
  [ShellComponent(Instantiation.DemandAnyThreadSafe)]
  public class ClrSymbolsFilterSettingsViewProviderInteractive : ClrSymbolsFilterSettingsViewProviderBase
  {
    public override MelbeTra.Feature.Services.CodeCompletion.Infrastructure.Filters.CustomFilters.CustomFilterConfigurationPage CreateConfigurationPage(ClrSymbolsFilter clrSymbolsFilter)
    {
      return new ClrSymbolsFilterSettingsView(clrSymbolsFilter);
    }

    public override Control CreateFilterView(ClrSymbolsFilter clrSymbolsFilter)
    {
      return new ClrSymbolsFilterView(clrSymbolsFilter);
    }
  }
}
