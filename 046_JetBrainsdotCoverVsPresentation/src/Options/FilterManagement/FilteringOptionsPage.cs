/*
 * Provides the dotCover filtering options page under the dotCover page. It reuses the shared
 * filtering base page, which receives the filter-editing routine and prompt. Its only addition is
 * the override hook that appends Visual Studio specific runtime filters.
 */
using JetBrains.Application.UI.Controls.Dialogs;
using JetBrains.Application.UI.Icons.CommonThemedIcons;
using JetBrains.Application.UI.Options;
using JetBrains.dotCover.Interactive.Core.Filtering.Model.Interface;
using JetBrains.dotCover.Interactive.Presentation.FilterManagement.Actions;
using JetBrains.dotCover.Interactive.Presentation.FilterManagement.Options;
using JetBrains.dotCover.Vs.Presentation.Options;
using JetBrains.Lifetimes;

namespace JetBrains.dotCover.Vs.Presentation.Options.FilterManagement
{
  [OptionsPage("dotCoverFiltering", "Filtering", typeof(CommonThemedIcons.Filter), ParentId = DotCoverOptionsPage.PageId, Sequence = 3, HelpKeyword = "Reference_Options_dotCover_Filtering")]
  public class FilteringOptionsPage : FilteringOptionsPageBase
  {
    public FilteringOptionsPage(Lifetime lifetime, OptionsSettingsSmartContext optionsSettingsSmartContext, 
      EditFiltersRoutine editFiltersRoutine, IPromptWinForm promptWinForm)
      : base(lifetime, optionsSettingsSmartContext, editFiltersRoutine, promptWinForm)
    {
    }

    /// <summary>
    /// Adds two toggles under a caption, after an empty line that separates them from the base
    /// page's options. Both toggles bind to FilteringSettings and apply only to application or
    /// startup project coverage.
    /// </summary>
    protected override void CreateAdditionalRuntimeFiltersOptions()
    {
      AddEmptyLine();
      AddText("Additional filters for application / startup project coverage analysis");
      AddBoolOption((FilteringSettings s) => s.ExcludeSystemAssemblies, "Exclude system assemblies");
      AddBoolOption((FilteringSettings s) => s.ExcludeNonSolutionAssemblies, "Exclude non-solution assemblies");
    }
  }
}
