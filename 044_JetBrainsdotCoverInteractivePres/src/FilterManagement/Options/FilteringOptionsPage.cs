/*
 * Builds the dotCover "Filtering" options page. A radio choice of predefined coverage filter and a
 * checkbox for hiding auto properties are bound to GeneralSettingsKey settings through the
 * settings context passed to the base class. A button hands control to the injected
 * EditFiltersRoutine.
 */
using JetBrains.Application.UI.Commands;
using JetBrains.Application.UI.Icons.CommonThemedIcons;
using JetBrains.Application.UI.Options;
using JetBrains.Application.UI.Options.OptionsDialog;
using JetBrains.Application.UI.Options.OptionsDialog.SimpleOptions.ViewModel;
using JetBrains.DataFlow;
using JetBrains.Lifetimes;
using JetBrains.dotCover.Interactive.Presentation.FilterManagement.Actions;
using JetBrains.dotCover.Interactive.Presentation.Infrastructure.Options;
using JetBrains.dotCover.Interactive.Core.Filtering.Model.Interface;
using JetBrains.dotCover.Interactive.Core.Settings.Model.Interface;

namespace JetBrains.dotCover.Interactive.Presentation.FilterManagement.Options
{
  /// <summary>
  /// ParentId nests this page under the dotCover root page, and Sequence = 3 orders it among that
  /// page's children.
  /// </summary>
  [OptionsPage(PageId, "Filtering", typeof(CommonThemedIcons.Filter), ParentId = DotCoverOptionsPage.PageId, Sequence = 3, HelpKeyword = "Reference_Options_dotCover_Filtering")]
  internal class FilteringOptionsPage : CustomSimpleOptionsPage
  {
    private const string PageId = "dotCoverFiltering";

    public FilteringOptionsPage(Lifetime lifetime, OptionsSettingsSmartContext optionsSettingsSmartContext,
                                                   EditFiltersRoutine editFiltersRoutine) :
      base(lifetime, optionsSettingsSmartContext)
    {
      // The selected point's PredefinedFiltersType value is what gets stored in the
      // PredefinedFiltersType setting; the three points cover the three values offered here.
      AddRadioOption((GeneralSettingsKey k) => k.PredefinedFiltersType,
        "Predefined coverage filter",
        null,
        new RadioOptionPoint(PredefinedFiltersType.AllAssemblies, "Cover all assemblies"),
        new RadioOptionPoint(PredefinedFiltersType.AllExceptSystemLib, "Cover all excluding System and dotCover assemblies"),
        new RadioOptionPoint(PredefinedFiltersType.ProjectAssemblies, "Cover only solution assemblies"));
      // The underscore in the label marks the access key (Alt+A) for the checkbox.
      AddBoolOption((GeneralSettingsKey k) => k.HideAutoProperties, "Hide _auto properties in coverage report");
      // DelegateCommand runs EditFilters on each button click; the page itself does not read or
      // change the filters.
      AddButton("Edit Coverage Filters...", new DelegateCommand(editFiltersRoutine.EditFilters));
      AddText("");
    }
  }
}
