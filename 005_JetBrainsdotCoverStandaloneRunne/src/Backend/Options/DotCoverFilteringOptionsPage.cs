/*
 * Defines the top-level Filtering options page, with Sequence 1 placing it after the Environment
 * page's 0. The base filtering page supplies the filter editing, and this class adds one extra
 * runtime option through the override hook.
 */
using JetBrains.Lifetimes;
using JetBrains.Application.UI.Controls.Dialogs;
using JetBrains.Application.UI.Options;
using JetBrains.dotCover.Interactive.Core.Filtering.Model.Interface;
using JetBrains.dotCover.Interactive.Presentation.FilterManagement.Options;
using JetBrains.dotCover.Interactive.Presentation.FilterManagement.Actions;
using JetBrains.UI.RichText;

namespace JetBrains.dotCover.StandaloneRunner.Backend.Options
{
  [DotCoverOptionsPageAttribute("dotCoverFiltering", "Filtering", null, Sequence = 1,
    HelpKeyword = "Reference_Options_dotCover_Filtering")]
  public class DotCoverFilteringOptionsPage : FilteringOptionsPageBase
  {
    public DotCoverFilteringOptionsPage(Lifetime lifetime, OptionsSettingsSmartContext optionsSettingsSmartContext,
                                        EditFiltersRoutine editFiltersRoutine,
                                        IPromptWinForm promptWinForm)
      : base(lifetime, optionsSettingsSmartContext, editFiltersRoutine, promptWinForm)
    {
    }

    protected override void CreateAdditionalRuntimeFiltersOptions()
    {
      // Adds a boolean option bound to FilteringSettings.ExcludeSystemAssemblies; the lambda
      // selects the setting that is read and written.
      AddBoolOption((FilteringSettings s) => s.ExcludeSystemAssemblies, "Exclude system assemblies");
    }
  }
}
