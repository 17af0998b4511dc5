/*
 * Adds an inline options page to the dotCover general options group with one checkbox, bound to
 * the UsePreloadedCoverageTaskRunners entry of GeneralSettingsKey.
 */
using JetBrains.Application.UI.Options;
using JetBrains.Application.UI.Options.OptionsDialog;
using JetBrains.DataFlow;
using JetBrains.dotCover.Interactive.Core.Settings.Model.Interface;

namespace JetBrains.dotCover.Vs.Presentation.GeneralOptions
{
  /// <summary>
  /// Sequence 1.0 places this page after the shared general page, which uses Sequence 0 under the
  /// same parent.
  /// </summary>
  [OptionsPage(PageId, PageId, null, ParentId = "dotCoverGeneral", NestingType = OptionPageNestingType.Inline, Sequence = 1.0)]
  public class GeneralOptionsVsPage : SimpleOptionsPage
  {
    private const string PageId = nameof(GeneralOptionsVsPage);

    public GeneralOptionsVsPage(Lifetime lifetime, OptionsSettingsSmartContext optionsSettingsSmartContext)
      : base(lifetime, optionsSettingsSmartContext)
    {
      AddBoolOption((GeneralSettingsKey k) => k.UsePreloadedCoverageTaskRunners, RICheckBox.OptionText("_Use preloaded Unit Test runners"));
    }
  }
}
